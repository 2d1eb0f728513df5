/*
 * Covers the collection inventory, the attendance event popup and the quest screens, each built
 * under a fresh root after an engine and fake-server reset. OpenEvents and Marks are shared by the
 * two event tests: OpenEvents prepares the lobby records before building and showing the popup,
 * and Marks reads which attendance days are stamped. Ids turns a quest list into one string so
 * order and state are compared in a single assert. The event tests set the static language back to
 * Korean at the end, because other tests assert Korean text.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using UnityEngine;
using Xunit;

public class CollectionEventQuestTests
{
    [Fact]
    public void CollectionShowsInventoryCellsSelectsOneAndTabsSwitchViews()
    {
        Engine.Reset();
        GameServer.Reset();
        Program.GoodsArt();
        // The inventory is assigned before the container opens, and the four cells below are built
        // from it in this order.
        Lobby.inst.inven.goods = Program.Inventory();
        GameObject root = Host.Node(null, "UI Root");
        CollectionContainerView container = Program.BuildCollection(root);
        Host.Add<BackKeyControl>(root, "BackKey");
        Engine.Step();
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Collection, (int)CollectionCategory.Inven);
        Engine.Run(0.5f);

        // The first container view is the inventory view, and it owns the grid of cells.
        LobbyCollectionViewInven inven = (LobbyCollectionViewInven)container.view[0];
        CollectionInvenItem[] cells = inven.grid.GetComponentsInChildren<CollectionInvenItem>();
        Func<string, string[]> labels = (path) => cells.Select(c => c.transform.Find(path).GetComponent<UILabel>().text).ToArray();
        // The first two names appear as raw keys, and the last two as Korean names.
        Assert.Equal(new[] { "ANNOUNCE_1", "LANTERN_2", "보급 상자", "경험치 부스터" }, labels("Name"));
        // The same label holds a count such as "x3" for stacked goods and a remaining time, "3일
        // 남음", for the booster.
        Assert.Equal(new[] { "x1", "x1", "x3", "3일 남음" }, labels("ExpiredLabel"));
        UITexture lantern = cells[1].transform.Find("TextureIcon").GetComponent<UITexture>();
        UISprite booster = cells[3].transform.Find("SpriteIcon").GetComponent<UISprite>();
        // Texture icons and sprite icons get different sizes: the lantern texture is 45 by 90 and
        // the booster sprite is 90 by 22.
        Assert.Equal(new[] { 45, 90, 90, 22 }, new[] { lantern.width, lantern.height, booster.width, booster.height });

        // Clicking a second cell moves the selection, so exactly one Selected marker stays active.
        cells[1].onClick();
        cells[2].onClick();
        Assert.Same(cells[2], inven.selectedItem);
        Assert.Equal(new[] { false, false, true, false }, cells.Select(c => c.transform.Find("Selected").gameObject.activeSelf).ToArray());

        // Each tab leaves only the view whose lowercased category name matches the tab node. The
        // loop ends on inven, so the inventory view is active again at the end.
        foreach (string tab in new[] { "housing", "story", "inven" })
        {
            container.OnSelctTab(container.transform.Find("Tabs/" + tab).GetComponent<ButtonProperty>());
            Engine.Step();
            Assert.Equal(new[] { tab }, container.view.Where(v => v.gameObject.activeSelf).Select(v => v.category.ToString().ToLower()).ToArray());
        }
    }

    /// <summary>
    /// firstCount is written into the first record before the view is built, and noticeAfterClose
    /// decides whether closing opens the notice. PromotionNotice is null and lastRewardBP is 40,
    /// which the close without a notice pays out.
    /// </summary>
    static EventView OpenEvents(bool noticeAfterClose, int firstCount = 3)
    {
        Engine.Reset();
        GameServer.Reset();
        Program.GoodsArt();
        LocalizationDB.language = SupportLanguage.English;
        Lobby.inst.lobby.AttendanceEventRecords = Program.Records();
        Lobby.inst.lobby.AttendanceEventRecords[0].attendanceCount = firstCount;
        Lobby.inst.lobby.lastRewardBP = 40;
        Lobby.inst.lobby.PromotionNotice = null;
        EventView view = Program.BuildEventPopup(Host.Node(null, "UI Root"));
        Engine.Step();
        view.IsOpenNoticeAfterClose = noticeAfterClose;
        BigPopupControl.inst.ShowBigPopup<EventView>();
        Engine.Run(0.3f);
        return view;
    }

    /// <summary>
    /// Returns 1 for each stamped day of the first type-A attendance block and 0 otherwise,
    /// searching inactive children too.
    /// </summary>
    static int[] Marks(EventView view)
    {
        return view.eventTable.GetComponentsInChildren<EventAttendanceTypeA>(true)[0].itemList.Select(i => i.complete.activeSelf ? 1 : 0).ToArray();
    }

    [Fact]
    public void EventPopupShowsEachCheckInRewardStampsTheDayAndOpensTheNoticeOnClose()
    {
        // With three check-ins the reward popup comes first, then the "Sela" popup, and the third
        // day is stamped only after both close and 1.5 s pass.
        EventView view = OpenEvents(true);
        Assert.Equal("AttendanceEvent/Name/1 젬 x20", PopUpControl.inst.opened[0].title + " " + PopUpControl.inst.opened[0].text);
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0 }, Marks(view));
        PopUpControl.inst.Close();
        Engine.Run(0.3f);
        Assert.Equal("Sela", PopUpControl.inst.opened.Single().text);
        PopUpControl.inst.Close();
        Engine.Run(1.5f);
        Assert.Equal(new[] { 1, 1, 1, 0, 0, 0 }, Marks(view));

        // With IsOpenNoticeAfterClose set, closing opens the notice with the server's two
        // promotions even though PromotionNotice was null.
        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        Assert.True(Lobby_Notice.inst.IsOpened());
        Assert.Equal(new[] { "Spring sale", "New survivor" }, Lobby_Notice.inst.promotions.Select(x => x.title));
        LocalizationDB.language = SupportLanguage.Korean;
    }

    [Fact]
    public void EventPopupSkipsACheckInPastItsRewardsAndClosedWithoutNoticeGivesTheUnclaimedBearPoints()
    {
        // Eight check-ins is past the six reward days, so no reward popup appears and only the
        // "Sela" popup is shown.
        OpenEvents(false, 8);
        Assert.Equal("Sela", PopUpControl.inst.opened.Single().text);
        PopUpControl.inst.Close();
        Engine.Run(1.5f);
        // Clears the record so Single below sees only the popup raised by the close.
        PopUpControl.inst.opened.Clear();
        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        Assert.False(Lobby_Notice.inst.IsOpened());
        Assert.Equal("미수령 보상 베어포인트 40개를 획득했습니다.", PopUpControl.inst.opened.Single().text);
        Assert.Equal(0, Lobby.inst.lobby.lastRewardBP);
        LocalizationDB.language = SupportLanguage.Korean;
    }

    /// <summary>
    /// A rewarded entry gets suffix R even if it is also cleared, and a cleared one gets C, so an
    /// id list reads like "101C,102".
    /// </summary>
    static string Ids(System.Collections.Generic.List<QuestProgress> list)
    {
        return string.Join(",", list.Select(q => q.questId + (q.rewarded ? "R" : q.cleared ? "C" : "")));
    }

    [Fact]
    public void QuestsLoadClaimOnceClearAllAndShowProgressAndExpiry()
    {
        Engine.Reset();
        GameServer.Reset();
        Program.GoodsArt();
        GameObject root = Host.Node(null, "UI Root");
        LobbyQuestManager qm = Program.BuildQuestManager(root);
        Engine.Step();
        // No-op callbacks are used, and the following step lets both loads finish before the panel
        // opens.
        qm.Refresh(ok => { });
        qm.Refresh_GemEvent(ok => { });
        Engine.Step();
        Lobby_Quest panel = Program.BuildQuestPanel(root);
        panel.open();
        Engine.Step();
        Assert.Equal("101C,102,201C,103R", Ids(qm.questProgresses));
        Assert.Equal("301C,302", Ids(qm.gemEventProgress));
        // Daily quests total 3 with 2 complete, and weekly quests total 1 with 1 complete, over
        // the four loaded quests.
        Assert.Equal(new[] { 2, 3, 1, 1 }, new[] { qm.completeQuestCount(QuestRenewalType.DAILY), qm.totalQuestCount(QuestRenewalType.DAILY),
            qm.completeQuestCount(QuestRenewalType.WEEKLY), qm.totalQuestCount(QuestRenewalType.WEEKLY) });

        Assert.Equal("획득,미완료,획득,만료", Program.QuestRows(panel));
        // The first press claims and removes the row. The second, on the same item, gets the "이미
        // 보상을 받았습니다." popup, and it is the only popup.
        panel.items[0].onButton();
        panel.items[0].onButton();
        Engine.Step();
        Assert.Equal("이미 보상을 받았습니다.", PopUpControl.inst.opened.Single().text);
        Assert.Equal("미완료,획득,만료", Program.QuestRows(panel));
        // After the step the claimed 101 is gone, and the newly rewarded 201 and 301 sit behind
        // the entries not yet rewarded.
        qm.clearAll(QuestRenewalType.WEEKLY);
        qm.clear_GemEvent(qm.gemEventProgress[0]);
        Engine.Step();
        Assert.Equal("102,103R,201R", Ids(qm.questProgresses));
        Assert.Equal("302,301R", Ids(qm.gemEventProgress));
        Assert.Equal("미완료,만료,완료", Program.QuestRows(panel));
        // Refreshing from the server's quest list rebuilds the panel with four rows again.
        qm.Refresh(GameServer.quests);
        Assert.Equal("완료,미완료,완료,만료", Program.QuestRows(panel));

        QuestProgressBar bar = Host.Add<QuestProgressBar>(root, "Bar");
        Host.Add<UIProgressBar>(root, "Bar");
        Host.Add<UILabel>(root, "Bar");
        Engine.Step();
        // init(2, 5) writes the label "2/5" and sets the bar value to 2 divided by 5, which is
        // 0.4.
        bar.init(2, 5);
        Assert.Equal("2/5", bar.GetComponent<UILabel>().text);
        Assert.Equal(0.4f, bar.GetComponent<UIProgressBar>().value, 3);
    }

    [Fact]
    public void QuestExpiryTurnsRedUnderSixHoursAndStopsAtZero()
    {
        Engine.Reset();
        GameObject root = Host.Node(null, "UI Root");
        Host.Add<UILabel>(root, "Expiry");
        Quest_ExpiredTimeLabel expiry = Host.Add<Quest_ExpiredTimeLabel>(root, "Expiry");
        expiry.RenewalType = QuestRenewalType.DAILY;
        // Each case sets the deadline that many hours ahead plus 30 s, so after one step the
        // seconds read 29. Five hours is under six and is wrapped in [FF0000]...[-], and a past
        // deadline stays at zero.
        foreach (var c in new[] { (8.0, "08:00:29"), (5.0, "[FF0000]05:00:29[-]"), (-1.0, "[FF0000]00:00:00[-]") })
        {
            expiry.setDateTime(DateTime.UtcNow.AddHours(c.Item1).AddSeconds(30), null);
            Engine.Step();
            Assert.Equal(c.Item2, expiry.GetComponent<UILabel>().text);
        }
    }
}

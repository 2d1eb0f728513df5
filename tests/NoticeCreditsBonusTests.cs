/*
 * Covers the promotion notice, the credits pages and the waiting bonus. OpenNotice sets the lobby
 * user from the fake server's number and nickname, builds the notice, assigns its promotion list
 * and opens it, and Banner reads its banner texture. A banner comes either at once from
 * NoticeTextureLoader.cache, which each notice test clears, or from a download that lands on a
 * later engine step. The credits and bonus tests check paging and timing with Engine.Run and
 * Host.RunRealTime.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class NoticeCreditsBonusTests
{
    static Lobby_Notice OpenNotice(List<Notice> promotions)
    {
        // The nickname set here reappears as the name parameter of the event link.
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname });
        Lobby_Notice notice = Program.BuildNotice();
        Lobby_Notice.inst.promotions = promotions;
        Lobby_Notice.inst.open();
        return notice;
    }

    static UITexture Banner(Lobby_Notice notice)
    {
        return notice.transform.Find("Texture_Notice").GetComponent<UITexture>();
    }

    [Fact]
    public void NoticeShowsPromotionTabsDownloadsBannerOpensKeyedLinkAndClosesWithBearPointReward()
    {
        Engine.Reset();
        GameServer.Reset();
        NoticeTextureLoader.cache.Clear();
        Lobby.inst.lobby.lastRewardBP = 30;
        PopUpControl.inst.opened.Clear();
        Lobby_Notice notice = OpenNotice(GameServer.notices.ConvertAll(n => n.notice));
        // Each promotion gets a tab, and the first starts selected; until the next step its banner
        // is null.
        Assert.Equal(new[] { "Spring sale", "New survivor" }, notice.tabs.ConvertAll(t => t.TabName.text));
        Assert.Equal("PopupTabButton_Select", notice.tabs[0].TabSprite.spriteName);
        Assert.Null(Banner(notice).mainTexture);

        Engine.Step();
        // The download has landed, and the texture is named after the promotion's image hash.
        Assert.Equal("spring01", Banner(notice).mainTexture.name);
        Program.Tap(notice.gameObject, "Btn_Notice_Event1");
        Engine.Step();
        // The link combines the server's first registration key with the user nickname.
        Assert.Equal("https://example.org/event?key=" + GameServer.registrationKeys[0] + "&name=Tester", Application.LastOpenedURL);

        Program.Tap(notice.gameObject, "Btn_Close");
        Engine.Run(0.5f);
        Assert.False(notice.gameObject.activeSelf);
        // Closing pays out the 30 unclaimed bear points and resets lastRewardBP to 0.
        Assert.Equal("미수령 보상 베어포인트 30개를 획득했습니다.", PopUpControl.inst.opened[0].text);
        Assert.Equal(0, Lobby.inst.lobby.lastRewardBP);
    }

    [Fact]
    public void NoticeBannerFromCacheAtOnceAndLinkButtonsFollowButtonValueAndMethodName()
    {
        Engine.Reset();
        GameServer.Reset();
        NoticeTextureLoader.cache.Clear();
        Texture2D cached = new Texture2D(1, 1) { name = "cached" };
        // Seeds the cache under the second promotion's image hash.
        NoticeTextureLoader.cache["char02"] = cached;
        List<Notice> promotions = GameServer.notices.ConvertAll(n => n.notice);
        // A promotion with buttonValue 0 should show no link buttons and no new icon.
        promotions.Add(new Notice { title = "Plain", imageHash = "plain03", buttonValue = 0 });
        Lobby_Notice notice = OpenNotice(promotions);

        notice.tabs[2].TabButton.SendMessage("OnClick");
        Assert.False(notice.transform.Find("Btn_Notice_Event1").gameObject.activeSelf);
        Assert.False(notice.transform.Find("Btn_Notice_Event2").gameObject.activeSelf);
        Assert.False(notice.tabs[2].TabNewIcon.activeSelf);

        // The cached texture shows at once and is still the same object after a step, so no
        // download replaced it.
        notice.tabs[1].TabButton.SendMessage("OnClick");
        Assert.Same(cached, Banner(notice).mainTexture);
        Engine.Step();
        Assert.Same(cached, Banner(notice).mainTexture);
        Assert.True(notice.transform.Find("Btn_Notice_Event2").gameObject.activeSelf);
        // This promotion's first button opens the main menu on the Collection story view and hides
        // the notice.
        Program.Tap(notice.gameObject, "Btn_Notice_Event1");
        Engine.Run(0.5f);
        Assert.True(Lobby_MainMenu.inst.IsOpened());
        Assert.True(notice.transform.parent.Find("MainMenu/Collection/Story").gameObject.activeSelf);
        Assert.False(notice.transform.parent.Find("MainMenu/Collection/Housing").gameObject.activeSelf);
        Assert.False(notice.gameObject.activeSelf);
    }

    [Fact]
    public void CreditsTurnEveryFiveSecondsArrowsWrapAndCloseUnloadsBackground()
    {
        Engine.Reset();
        GameServer.Reset();
        Lobby_Setting_Info_Credits credits = Program.BuildCredits();
        credits.open();
        Engine.Step();
        UITexture slot1 = credits.transform.Find("Texture_Setting_Info_Credits_CutScene_1").GetComponent<UITexture>();
        Assert.Equal("기획", Program.Page(credits));
        Assert.Equal("CutScene_1", slot1.mainTexture.name);

        // A page turns by itself after 5 s.
        Engine.Run(5f);
        Assert.Equal("프로그램", Program.Page(credits));
        // Going left twice from the second page passes the first page and wraps to the last,
        // "Special Thanks"; going right from there wraps to the first page.
        credits.OnClickLeft();
        credits.OnClickLeft();
        Assert.Equal("Special Thanks", Program.Page(credits));
        credits.OnClickRight();
        Assert.Equal("기획", Program.Page(credits));

        Texture background = credits.transform.Find("Texture_Setting_Info_Credits_Lab_Bg").GetComponent<UITexture>().mainTexture;
        credits.OnClickClose();
        Engine.Run(0.5f);
        Assert.False(credits.gameObject.activeSelf);
        // Closing unloads the background texture that was shown.
        Assert.Contains(background, Resources.Unloaded);
    }

    [Fact]
    public void CreditsArrowRestartsFullIntervalAndPageTenSplitsNamesIntoTwoColumns()
    {
        Engine.Reset();
        GameServer.Reset();
        Lobby_Setting_Info_Credits credits = Program.BuildCredits();
        credits.open();
        Engine.Run(3f);
        // Going left twice from the first page lands on "운영", the page before "Special Thanks".
        credits.OnClickLeft();
        credits.OnClickLeft();
        // The timer restarts on each arrow: at 4.9 s after the arrows the page has not turned,
        // though 7.9 s have passed since opening.
        Engine.Run(4.9f);
        Assert.Equal("운영", Program.Page(credits));
        // This page splits its names over both member labels.
        Assert.Equal("도와주신 모든 분들", credits.transform.Find("Label_Setting_Info_Credits_Member_1").GetComponent<UILabel>().text);
        GameObject second = credits.transform.Find("Label_Setting_Info_Credits_Member_2").gameObject;
        Assert.True(second.activeSelf);
        Assert.Equal("그리고 플레이어 여러분", second.GetComponent<UILabel>().text);

        // At 5.1 s after the arrows the page turns, and the second column is hidden again.
        Engine.Run(0.2f);
        Assert.Equal("Special Thanks", Program.Page(credits));
        Assert.False(second.activeSelf);
    }

    [Fact]
    public void WaitingBonusGivesTheTimedBonusRetriesAFailureThenShowsTheButtonAMinuteLaterAndStopTimerStops()
    {
        Engine.Reset();
        GameServer.Reset();
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum });
        Lobby_WaitingBonus bonus = Program.BuildWaitingBonus();
        string shown = null, second = null;
        LobbyPanelManager.inst.openPanel(bonus);
        // The second StartTimer is ignored while one is running, so only the first callback ever
        // fires.
        bonus.StartTimer(null, (desc, duration) => shown = desc);
        bonus.StartTimer(null, (desc, duration) => second = desc);
        // At 59 s the first reward has not been given yet.
        Host.RunRealTime(59);
        Assert.True(bonus.IsFirstReward);

        // A mismatched user number makes the request fail: at 61.5 s the first reward is still
        // pending and server gold stays at 5000.
        Lobby.inst.user.PlayUser.userNum = 1;
        Host.RunRealTime(2.5);
        Assert.True(bonus.IsFirstReward);
        Assert.Equal(5000, GameServer.user.gold);
        Lobby.inst.user.PlayUser.userNum = GameServer.user.userNum;
        // With the number restored the retry succeeds. The panel rises to 465 with the gold
        // notice, and user gold becomes 5000 plus 100.
        Engine.Run(1.5f);
        Assert.Equal("골드 100개 획득", shown);
        Assert.Null(second);
        Assert.Equal(0.45f, bonus.rewardIcon.transform.localScale.x);
        Assert.Equal(465f, bonus.trans.localPosition.y);
        Assert.Equal(5100, Lobby.inst.user.PlayUser.gold);
        // After 5.5 s more the panel has slid back to 527.
        Engine.Run(5.5f);
        Assert.Equal(527f, bonus.trans.localPosition.y);

        // Clicking starts the next wait, during which the button stays hidden and no new reward
        // text appears.
        bonus.objButton.SendMessage("OnClick");
        Host.RunRealTime(58);
        Assert.Equal("골드 100개 획득", shown);
        Assert.False(bonus.objButton.activeSelf);
        int bearPoint = GameServer.user.bearPoint;
        // Past the one-minute mark the button is shown again with the panel at 465, and clicking
        // it grants 20 bear points.
        Host.RunRealTime(3.5);
        Assert.True(bonus.objButton.activeSelf);
        Assert.False(bonus.objReward.activeSelf);
        Assert.Equal(465f, bonus.trans.localPosition.y);
        bonus.objButton.SendMessage("OnClick");
        Engine.Step();
        Assert.Equal("곰 포인트 20개 획득", shown);
        Assert.Equal(bearPoint + 20, GameServer.user.bearPoint);
        // StopTimer deactivates the bonus within 1 s and leaves the panel at 527.
        bonus.StopTimer();
        Engine.Run(1f);
        Assert.False(bonus.gameObject.activeSelf);
        Assert.Equal(527f, bonus.trans.localPosition.y);
    }
}

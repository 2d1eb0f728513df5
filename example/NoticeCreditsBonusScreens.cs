/*
 * Notice panel, credits and waiting bonus.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using UnityEngine;

public static partial class Program
{
    /// <summary>
    /// Runs three lobby scenes in turn: the notice panel, the credits pages and the match room's
    /// waiting bonus. Each scene has a Build method that assembles its named hierarchy with
    /// Host.Node and Host.Add and fills the component's fields. A driver then opens the panel,
    /// advances it with Engine.Step or Engine.Run (or the wall clock with Host.RunRealTime), and
    /// prints snapshots and field values. Clicks are wired by the private Button helper, which
    /// points a UIButton's onClick at a named method and can pass a ButtonProperty. Tap triggers
    /// them by sending OnClick to the object at a path.
    /// </summary>
    public static void NoticeCreditsBonusScreens()
    {
        // Each of the three scenes resets the engine and GameServer before it builds its own
        // objects.
        NoticePanel();
        CreditsPanel();
        WaitingBonus();
    }

    /// The notice panel opened as EventView.OpenNotice/ShowNotice do, its links and Close.
    public static void NoticePanel()
    {
        Engine.Reset();
        GameServer.Reset();
        // The notice texture cache is emptied here, so the snapshot right after open is taken
        // before any banner from this run has been loaded.
        NoticeTextureLoader.cache.Clear();
        // Gives the lobby's user the same number and nickname as GameServer.user, so the lobby and
        // the server describe one player.
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname });
        // A known starting count for the on-disable print further down, which reports what is left
        // of lastRewardBP.
        Lobby.inst.lobby.lastRewardBP = 30;
        Lobby_Notice notice = BuildNotice();

        // The server keeps its notices in English.
        RequestDelegate.request(NoticeApi.notice(NoticeType.PROMOTION, SupportLanguage.English), false, (err, res) => Lobby.inst.lobby.PromotionNotice = res.notices);
        // The request's callback is the only thing here that sets PromotionNotice, and the FindAll
        // below reads that list; this Step comes between them.
        Engine.Step();
        // Keeps only PROMOTION entries, even though the request already asked for that type.
        Lobby_Notice.inst.promotions = Lobby.inst.lobby.PromotionNotice.FindAll(x => x.type == NoticeType.PROMOTION);
        Lobby_Notice.inst.open();
        Host.Show("Notice: opened, banner loading", notice.gameObject);
        Engine.Run(0.5f);
        Host.Show("Notice: banner shown", notice.gameObject);

        // The tap on the first event button is followed by a Step before the tab switch.
        Tap(notice.gameObject, "Btn_Notice_Event1");
        Engine.Step();
        // tabs[1] is the second tab, so the server must return at least two promotion notices or
        // this index throws.
        notice.tabs[1].TabButton.SendMessage("OnClick");
        Engine.Step();
        Host.Show("Notice: second tab", notice.gameObject);
        // Event2 is tapped, then Event1. The print after the half second shows where that leaves
        // the panel, the main menu and the story collection view.
        Tap(notice.gameObject, "Btn_Notice_Event2");
        Tap(notice.gameObject, "Btn_Notice_Event1");
        Engine.Run(0.5f);
        Console.WriteLine("== Notice: story link: notice active {0}, menu opened {1}, story view on {2}",
            notice.gameObject.activeSelf, Lobby_MainMenu.inst.IsOpened(), notice.transform.parent.Find("MainMenu/Collection/Story").gameObject.activeSelf);
        // Takes the most recently opened popup; this throws if PopUpControl opened none.
        PopUpControl.PopUp popUp = PopUpControl.inst.opened[PopUpControl.inst.opened.Count - 1];
        Console.WriteLine("== Notice: on disable: popup \"{0}\" [{1}], bear points left {2}", popUp.text, popUp.spriteName, Lobby.inst.lobby.lastRewardBP);

        // Reopened so that Close can be tested on a freshly opened panel.
        Lobby_Notice.inst.open();
        Engine.Run(0.5f);
        // Btn_Close goes to the same OnClickNotice handler as the event buttons; only its
        // ButtonProperty's optionText, "Close", differs.
        Tap(notice.gameObject, "Btn_Close");
        Engine.Run(0.5f);
        Console.WriteLine("== Notice: after Close: active {0}, opened {1}", notice.gameObject.activeSelf, notice.IsOpened());
    }

    /// The scene's notice panel (inactive until opened, published as Lobby_Notice.inst), its tab
    /// prefab and the main menu's collection views that a GoTo link opens.
    public static Lobby_Notice BuildNotice()
    {
        // The tab button is created as an asset and registered under a resource path, so that a
        // Resources lookup by that path returns this prefab.
        GameObject prefab = GameObject.CreateAsset("NoticeTabButton");
        NoticeTabButton tab = prefab.AddComponent<NoticeTabButton>();
        tab.TabButton = prefab.AddComponent<UIButton>();
        tab.TabSprite = prefab.AddComponent<UISprite>();
        tab.TabName = Host.Add<UILabel>(prefab, "Label_Tab");
        tab.tabNewIcon = Host.Add<UISprite>(prefab, "Sprite_New").gameObject;
        tab.tabNewIcon.GetComponent<UISprite>().spriteName = "Icon_New";
        Resources.Register("PoolPrefab/LobbyUI/NoticeTabButton", prefab);

        // With a null parent, Host.Node never searches and always creates a new root, so this UI
        // Root is separate from any earlier scene's.
        GameObject root = Host.Node(null, "UI Root");
        Host.Add<UIPanel>(root, "MainMenu");
        // The second Host.Add finds the MainMenu object that the first call created and adds
        // Lobby_MainMenu beside its UIPanel.
        Lobby_MainMenu menu = Host.Add<Lobby_MainMenu>(root, "MainMenu");
        CollectionContainerView collection = Host.Add<CollectionContainerView>(root, "MainMenu/Collection");
        // The story view's own script is not among the project's files; a plain collection view stands in.
        LobbyCollectionView story = Host.Add<LobbyCollectionViewHousing>(root, "MainMenu/Collection/Story");
        story.category = CollectionCategory.Story;
        LobbyCollectionView housing = Host.Add<LobbyCollectionViewHousing>(root, "MainMenu/Collection/Housing");
        housing.category = CollectionCategory.Housing;
        // Both collection views start hidden, so the print after the story link shows whether the
        // link switched one on.
        story.gameObject.SetActive(false);
        housing.gameObject.SetActive(false);
        // View order is story then housing; menu.containers is indexed by the
        // ContainerTab.Collection value.
        collection.view = new List<LobbyCollectionView> { story, housing };
        menu.containers[(int)ContainerTab.Collection] = collection;

        GameObject panel = Host.Node(root, "Lobby_Notice");
        // The panel is made inactive before Lobby_Notice is added and stays hidden until open() is
        // called.
        panel.SetActive(false);
        panel.AddComponent<UIPanel>();
        Lobby_Notice notice = panel.AddComponent<Lobby_Notice>();
        notice.tabContent = Host.Add<UITable>(panel, "Tabs").transform;
        Host.Add<UITexture>(panel, "Texture_Notice");
        foreach (string option in new[] { "Event1", "Event2", "Close" })
        {
            // Event1 becomes Btn_Notice_Event1, Event2 becomes Btn_Notice_Event2 and Close becomes
            // Btn_Close. All three get a ButtonProperty whose optionText is the option, and only
            // the two event buttons get a label child.
            string path = option == "Close" ? "Btn_Close" : "Btn_Notice_" + option;
            Button(notice, "OnClickNotice", Host.Node(panel, path), option);
            if (option != "Close")
                Host.Add<UILabel>(panel, path + "/Label_Btn_Noice_Event");
        }
        // Published as the static instance, which NoticePanel uses for promotions and open().
        Lobby_Notice.inst = notice;
        return notice;
    }

    /// Credits opened from the settings, turning pages by time and by the arrows, closed.
    public static void CreditsPanel()
    {
        Engine.Reset();
        GameServer.Reset();
        Lobby_Setting_Info_Credits credits = BuildCredits();
        // open() is followed by one Step before the first snapshot.
        credits.open();
        Engine.Step();
        Host.Show("Credits: opened", credits.gameObject);
        // Five seconds of frames with no input, to show the page that the timer has reached.
        Engine.Run(5f);
        Host.Show("Credits: 5 seconds later", credits.gameObject);
        credits.OnClickLeft();
        credits.OnClickLeft();
        Engine.Run(1f);
        Host.Show("Credits: left arrow twice", credits.gameObject);
        credits.OnClickRight();
        Engine.Step();
        // Page reads only the title label, which is enough to tell which page is shown.
        Console.WriteLine("== Credits: right arrow: {0}", Page(credits));
        credits.OnClickClose();
        Engine.Run(0.5f);
        // Resources.Unloaded.Count is printed as the count of unloaded backgrounds after closing.
        Console.WriteLine("== Credits: closed: active {0}, background unloaded {1}", credits.gameObject.activeSelf, Resources.Unloaded.Count);
    }

    public static Lobby_Setting_Info_Credits BuildCredits()
    {
        // The background and nine cut scenes are registered: i runs 1 to 9, giving paths
        // CutScene/1 to CutScene/9 with textures named CutScene_1 to CutScene_9.
        Resources.Register("Textures/Field/Credits", new Texture2D(1280, 720) { name = "Credits_Bg" });
        for (int i = 1; i <= 9; i++)
            Resources.Register("CutScene/" + i, new Texture2D(640, 360) { name = "CutScene_" + i });
        GameObject panel = Host.Node(Host.Node(null, "UI Root"), "Lobby_Setting_Info_Credits");
        panel.SetActive(false);
        panel.AddComponent<UIPanel>();
        Host.Add<UISprite>(panel, "Obj_YN_Setting_Info_Credits_NoneHave_CutScene").spriteName = "Credits_NoneHave";
        // Child names join a fixed prefix with each name, for example
        // Texture_Setting_Info_Credits_Lab_Bg.
        foreach (string name in new[] { "Lab_Bg", "CutScene_1", "CutScene_2" })
            Host.Add<UITexture>(panel, "Texture_Setting_Info_Credits_" + name);
        foreach (string name in new[] { "Title", "Member_1", "Member_2" })
            Host.Add<UILabel>(panel, "Label_Setting_Info_Credits_" + name);
        // The credits component is added last, after all its children exist, while the panel is
        // still inactive.
        return panel.AddComponent<Lobby_Setting_Info_Credits>();
    }

    public static string Page(Lobby_Setting_Info_Credits credits)
    {
        // Throws if the title label is missing; it returns the label's current text.
        return credits.transform.Find("Label_Setting_Info_Credits_Title").GetComponent<UILabel>().text;
    }

    /// The waiting bonus of the match room on the real clock: the timed first bonus, the
    /// button back after the next minute and its tap, StopTimer.
    public static void WaitingBonus()
    {
        Engine.Reset();
        GameServer.Reset();
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname });
        Lobby_WaitingBonus bonus = BuildWaitingBonus();
        // Stays "(none)" until StartTimer's callback runs, so the prints show whether the bonus
        // has fired yet.
        string shown = "(none)";
        LobbyPanelManager.inst.openPanel(bonus);
        // The callback writes, for example, desc "X" and duration 5 as "X for 5s".
        bonus.StartTimer(null, (desc, duration) => shown = desc + " for " + duration + "s");
        Console.WriteLine("== Waiting bonus: started; the timed request waits a real minute");
        // 59 real seconds, just under the minute that the print says the timed request waits.
        Host.RunRealTime(59);
        Console.WriteLine("== Waiting bonus: after 59 s: callback {0}, gold {1}", shown, GameServer.user.gold);
        // 59 + 2.5 = 61.5 real seconds in total, past that minute.
        Host.RunRealTime(2.5);
        Console.WriteLine("== Waiting bonus: after 61.5 s: callback {0}, icon scale {1}, y {2}, gold {3}", shown,
            bonus.rewardIcon.transform.localScale.x, bonus.trans.localPosition.y, Lobby.inst.user.PlayUser.gold);
        // Engine.Run advances engine time only; the button's return follows the wall clock, hence
        // the RunRealTime calls below.
        Engine.Run(5.5f);
        Console.WriteLine("== Waiting bonus: 5 s later y {0}; the button comes back a real minute after the bonus", bonus.trans.localPosition.y);
        Host.RunRealTime(58);
        Console.WriteLine("== Waiting bonus: 58 s after the bonus: button shown {0}, y {1}", bonus.objButton.activeSelf, bonus.trans.localPosition.y);
        Host.RunRealTime(3.5);
        Console.WriteLine("== Waiting bonus: 61.5 s after the bonus: button shown {0}, reward shown {1}, y {2}",
            bonus.objButton.activeSelf, bonus.objReward.activeSelf, bonus.trans.localPosition.y);
        // The button was wired with no option, so OnClickBonusButton is called without a
        // ButtonProperty.
        bonus.objButton.SendMessage("OnClick");
        Engine.Run(0.5f);
        Host.Show("Waiting bonus: after the tap", bonus.gameObject);
        Console.WriteLine("== Waiting bonus: tap: callback {0}, y {1}, bear points {2}", shown, bonus.trans.localPosition.y, GameServer.user.bearPoint);
        // After StopTimer, one second of frames is run before the final active state and y are
        // printed.
        bonus.StopTimer();
        Engine.Run(1f);
        Console.WriteLine("== Waiting bonus: stopped: active {0}, y {1}", bonus.gameObject.activeSelf, bonus.trans.localPosition.y);
    }

    public static Lobby_WaitingBonus BuildWaitingBonus()
    {
        GameObject root = Host.Node(null, "UI Root");
        // LobbyUIManager is given its loading object as a child of the same root.
        Host.Add<LobbyUIManager>(root, "LobbyUIManager").loading = Host.Node(root, "LobbyUIManager/Loading");
        GameObject panel = Host.Node(root, "Lobby_WaitingBonus");
        panel.SetActive(false);
        panel.AddComponent<UIPanel>();
        Lobby_WaitingBonus bonus = panel.AddComponent<Lobby_WaitingBonus>();
        bonus.trans = Host.Node(panel, "Slide").transform;
        // The slide's starting local position; every later print follows its y.
        bonus.trans.localPosition = new Vector3(494.4f, 527f);
        bonus.objButton = Host.Node(panel, "Slide/Btn_Bonus");
        Button(bonus, "OnClickBonusButton", bonus.objButton, null);
        bonus.objReward = Host.Node(panel, "Slide/Reward");
        bonus.rewardDesc = Host.Add<UILabel>(panel, "Slide/Reward/Label_Desc");
        bonus.rewardIcon = Host.Add<UISprite>(panel, "Slide/Reward/Sprite_Icon");
        // The reward is hidden at first. Unlike the notice and credits panels, this panel is
        // activated here, after every field is set.
        bonus.objReward.SetActive(false);
        panel.SetActive(true);
        return bonus;
    }

    /// A button calling target.method (with a ButtonProperty of option when given).
    private static void Button(MonoBehaviour target, string method, GameObject go, string option)
    {
        // The handler is looked up by method name on target.
        EventDelegate click = new EventDelegate(target, method);
        if (option != null)
        {
            ButtonProperty property = go.AddComponent<ButtonProperty>();
            property.optionText = option;
            // When an option is given, the new ButtonProperty is passed as the handler's first
            // parameter.
            click.parameters[0].obj = property;
        }
        // Each call adds a fresh ButtonProperty and UIButton, so the helper is used once per
        // object.
        go.AddComponent<UIButton>().onClick.Add(click);
    }

    public static void Tap(GameObject root, string path)
    {
        // SendMessage reaches every component on the object that has OnClick, and the Find throws
        // if the path does not exist.
        root.transform.Find(path).gameObject.SendMessage("OnClick");
    }
}

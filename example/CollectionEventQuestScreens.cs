/*
 * Collection, event popup and quests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using UnityEngine;

public static partial class Program
{
    public static void CollectionEventQuestScreens()
    {
        // The three screens run in this order, each after its own resets.
        Collection();
        EventPopup();
        Quests();
    }

    /// <summary>
    /// Forwards to Host.Add; every builder in these files goes through it to put a component on the
    /// node at path under parent.
    /// </summary>
    static T Add<T>(GameObject parent, string path) where T : Component => Host.Add<T>(parent, path);

    /// <summary>
    /// Adds the sprite and sets its sprite name, passing the name through as given, including null.
    /// </summary>
    static T Sprite<T>(GameObject parent, string path, string name) where T : UISprite
    {
        T s = Add<T>(parent, path);
        s.spriteName = name;
        return s;
    }

    /// Atlases and textures the goods icons load; also clears the popups left by a former screen.
    public static void GoodsArt()
    {
        // Two atlases, UI and ITEM, get three icon sprites with their sizes, and both are
        // registered under Atlas/.
        UIAtlas ui = GameObject.CreateAsset("UI").AddComponent<UIAtlas>(), item = GameObject.CreateAsset("ITEM").AddComponent<UIAtlas>();
        ui.AddSprite("Icon_BOOSTER_DURATION_EXP", 200, 50);
        ui.AddSprite("Icon_ASSET_BEARPOINT", 60, 120);
        item.AddSprite("Icon_SUPPLY_BOX_1", 120, 120);
        Resources.Register("Atlas/UI", ui);
        Resources.Register("Atlas/ITEM", item);
        // Each entry is "path:width*height", and Split on ':' and '*' gives three parts. For
        // example, "Textures/Goods/LANTERN/2:80*160" registers an 80x160 texture at that path,
        // named "2" from the text after the last '/'. A path holding ':' or '*' would break the
        // parse.
        foreach (string t in new[] { "Textures/Goods/ANNOUNCE/1_thumb:300*100", "Textures/Goods/LANTERN/2:80*160", "Character/Full/502:512*1024", "Character/Full/302:512*1024", "Character/Event/401:256*256" })
        {
            string[] p = t.Split(':', '*');
            Resources.Register(p[0], new Texture2D(int.Parse(p[1]), int.Parse(p[2])) { name = p[0].Substring(p[0].LastIndexOf('/') + 1) });
        }
        // Opened popups are cleared here, so every screen that calls GoodsArt starts its Popups
        // printouts empty.
        PopUpControl.inst.opened.Clear();
    }

    static void Popups(string when)
    {
        // Each popup prints as its kind, then its title, text and desc joined and trimmed, with "
        // | " between popups.
        Console.WriteLine("== Popups {0}: {1}", when, string.Join(" | ", PopUpControl.inst.opened.Select(p => p.kind + " " + (p.title + " " + p.text + " " + p.desc).Trim())));
    }

    /// The collection container of the main menu with its inventory and housing views.
    public static CollectionContainerView BuildCollection(GameObject root)
    {
        Add<UIPanel>(root, "MainMenu");
        Lobby_MainMenu menu = Add<Lobby_MainMenu>(root, "MainMenu");
        // The collection node itself stays active; only its three views are turned off below.
        GameObject c = Host.Node(root, "MainMenu/Collection");
        CollectionContainerView container = c.AddComponent<CollectionContainerView>();
        // Each tab's ButtonProperty carries its own name as optionText. The tab helper in
        // Collection finds it by that path and hands it to OnSelctTab.
        foreach (string tab in new[] { "inven", "housing", "story" })
            Add<ButtonProperty>(c, "Tabs/" + tab).optionText = tab;
        // The cell prefab is an asset with its Selected frame hidden, and the harness reads
        // Selected's activeSelf as the cell's selection mark.
        GameObject cell = GameObject.CreateAsset("CollectionInvenItem");
        Sprite<UISprite>(cell, "", "CellBack");
        cell.AddComponent<ArchTweenButton>();
        Add<UILabel>(cell, "ExpiredLabel");
        Add<UILabel>(cell, "Name");
        Add<UISprite>(cell, "SpriteIcon");
        Add<UITexture>(cell, "TextureIcon");
        Sprite<UISprite>(cell, "Selected", "SelectedFrame").gameObject.SetActive(false);
        cell.AddComponent<CollectionInvenItem>();
        LobbyCollectionViewInven inven = Add<LobbyCollectionViewInven>(c, "Inven");
        inven.grid = Add<UIGrid>(c, "Inven/Grid");
        inven.itemPrefab = cell;
        LobbyCollectionViewHousing housing = Add<LobbyCollectionViewHousing>(c, "Housing");
        housing.category = CollectionCategory.Housing;
        Sprite<UISprite>(c, "Housing/Room", "HousingRoom");
        // The scene's story view is a plain view with a back button, like housing's.
        LobbyCollectionViewHousing story = Add<LobbyCollectionViewHousing>(c, "Story");
        story.category = CollectionCategory.Story;
        // All three views start inactive, and the tab printouts list the views whose activeSelf is
        // true.
        inven.gameObject.SetActive(false);
        housing.gameObject.SetActive(false);
        story.gameObject.SetActive(false);
        // The order inven, housing, story is what view[0] and view[1] rely on in Collection.
        container.view = new List<LobbyCollectionView> { inven, housing, story };
        menu.containers[(int)ContainerTab.Collection] = container;
        return container;
    }

    public static List<InvenGoods> Inventory()
    {
        // Four goods: ANNOUNCE and LANTERN are the two the Collection printout reads as textures.
        // Only the booster has an expiry, 2.5 days after the call.
        return new List<InvenGoods>
        {
            new InvenGoods { goodsType = GoodsType.ANNOUNCE, subType = "1", amount = 1 },
            new InvenGoods { goodsType = GoodsType.LANTERN, subType = "2", amount = 1 },
            new InvenGoods { goodsType = GoodsType.SUPPLY_BOX, subType = "1", amount = 3 },
            new InvenGoods { goodsType = GoodsType.BOOSTER_DURATION, subType = "EXP", amount = 1, expireDtm = DateTime.UtcNow.AddDays(2.5) },
        };
    }

    static void Collection()
    {
        Engine.Reset();
        GameServer.Reset();
        GoodsArt();
        // The inventory is set before the container is built and shown.
        Lobby.inst.inven.goods = Inventory();
        GameObject root = Host.Node(null, "UI Root");
        CollectionContainerView container = BuildCollection(root);
        // BackKeyControl is added so each tab change can be checked against its returnAction.
        BackKeyControl back = Add<BackKeyControl>(root, "BackKey");
        Engine.Step();

        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Collection, (int)CollectionCategory.Inven);
        Engine.Run(0.5f);
        Host.Show("Collection: inventory tab", container.gameObject);
        LobbyCollectionViewInven inven = (LobbyCollectionViewInven)container.view[0];
        CollectionInvenItem[] cells = inven.grid.GetComponentsInChildren<CollectionInvenItem>();
        foreach (CollectionInvenItem cell in cells)
        {
            // ANNOUNCE and LANTERN cells are read through their texture icon and the rest through
            // their sprite icon, matching the textures and atlas sprites GoodsArt registers.
            UIWidget icon = cell.InvenGoods.goodsType == GoodsType.ANNOUNCE || cell.InvenGoods.goodsType == GoodsType.LANTERN
                ? cell.transform.Find("TextureIcon").GetComponent<UITexture>() : cell.transform.Find("SpriteIcon").GetComponent<UISprite>();
            Console.WriteLine("   icon of {0}: {1} {2}x{3}", cell.InvenGoods.GetName(), icon.GetType().Name, icon.width, icon.height);
        }
        // Clicks cells 2 and 3 in turn. The marks print 1 for each cell whose Selected frame is
        // active, so the printout shows whether the second click moved the mark or added one.
        cells[1].onClick();
        cells[2].onClick();
        Console.WriteLine("== Collection: clicked cells 2 and 3: selected {0}; selection marks {1}", inven.selectedItem.InvenGoods.GetName(),
            string.Join(",", cells.Select(x => x.transform.Find("Selected").gameObject.activeSelf ? 1 : 0)));

        // Switches the tab through its ButtonProperty, steps once, then prints the categories of
        // the active views and whether the back key's action is null.
        Action<string> tab = (name) =>
        {
            container.OnSelctTab(container.transform.Find("Tabs/" + name).GetComponent<ButtonProperty>());
            Engine.Step();
            Console.WriteLine("== Collection: tab {0}: shown views [{1}], back action cleared: {2}", name,
                string.Join(",", container.view.Where(v => v.gameObject.activeSelf).Select(v => v.category)), back.returnAction == null);
        };
        tab("housing");
        // A non-null action is set before each check, so a null afterwards shows that the call
        // cleared it.
        back.returnAction = () => { };
        ((LobbyCollectionViewHousing)container.view[1]).OnClickBack();
        Console.WriteLine("== Collection: housing back: back action cleared: {0}", back.returnAction == null);
        back.returnAction = () => { };
        tab("story");
        tab("inven");
    }

    /// The big popup panel with the event view, the prefabs it loads and the promotion notice panel.
    static AttendanceItem Tile(GameObject go)
    {
        AttendanceItem a = go.AddComponent<AttendanceItem>();
        a.title = Add<UILabel>(go, "Title");
        a.topDesc = Add<UILabel>(go, "TopDesc");
        a.bottomDesc = Add<UILabel>(go, "BottomDesc");
        a.spriteItem = Add<UISprite>(go, "Sprite");
        a.textureItem = Add<UITexture>(go, "Texture");
        a.complete = Sprite<UISprite>(go, "Complete", "Stamp").gameObject;
        a.complete.SetActive(false);
        // The tween starts at 1.5 times the size and is disabled, and the Complete stamp above
        // starts hidden.
        a.tweenScale = go.AddComponent<TweenScale>();
        a.tweenScale.from = Vector3.one * 1.5f;
        a.tweenScale.enabled = false;
        return a;
    }

    public static LobbyQuestItem QuestRow(GameObject go)
    {
        Add<UILabel>(go, "TitleLabel");
        // ConfirmButtonLabel is built as a sibling of ConfirmButton, not its child, and QuestRows
        // reads the claim text from there.
        Sprite<UISprite>(go, "ConfirmButton", "Button");
        Add<ArchTweenButton>(go, "ConfirmButton");
        Add<UILabel>(go, "ConfirmButtonLabel");
        Add<UISprite>(go, "Icon");
        Add<UILabel>(go, "Icon/AmountLabel");
        Sprite<UISprite>(go, "Icon/newIcon", "New");
        Add<UILabel>(go, "Summary");
        return go.AddComponent<LobbyQuestItem>();
    }

    public static LobbyQuestManager BuildQuestManager(GameObject root)
    {
        // The quest manager shares the Lobby node with LobbyUIManager, whose loading field points
        // at Lobby/Loading.
        Add<LobbyUIManager>(root, "Lobby").loading = Host.Node(root, "Lobby/Loading");
        return Add<LobbyQuestManager>(root, "Lobby");
    }

    /// The claim button label of each row the quest panel shows.
    public static string QuestRows(Lobby_Quest panel)
    {
        // Only active rows count; each gives its claim label text, and the texts are joined with
        // commas.
        return string.Join(",", panel.items.Where(r => r.gameObject.activeSelf).Select(r => r.transform.Find("ConfirmButtonLabel").GetComponent<UILabel>().text));
    }

    /// The quest panel as a prefab holds it: the panel object asleep with its rows under it, woken by its first open.
    public static Lobby_Quest BuildQuestPanel(GameObject root)
    {
        GameObject quest = Host.Node(root, "Quest");
        quest.SetActive(false);
        Add<UIPanel>(quest, "");
        Lobby_Quest panel = Add<Lobby_Quest>(quest, "");
        // Five rows, Row0 to Row4, are built under Items while the panel node is inactive.
        panel.items = Enumerable.Range(0, 5).Select(i => QuestRow(Host.Node(quest, "Items/Row" + i))).ToArray();
        return panel;
    }

    public static EventView BuildEventPopup(GameObject root)
    {
        // A quest manager is built on the same root before the popup.
        BuildQuestManager(root);
        Add<UIPanel>(root, "BigPopup");
        Add<BigPopupControl>(root, "BigPopup").closeButton = Host.Node(root, "BigPopup/Close");
        GameObject ev = Host.Node(root, "BigPopup/EventView");
        ev.SetActive(false);
        EventView view = ev.AddComponent<EventView>();
        view.mailIcon = Add<MailIcon>(ev, "Mail");
        view.mailIcon.newMark = Sprite<UISprite>(ev, "Mail/New", "NewMail").gameObject;
        view.mailIcon.newMark.SetActive(false);
        view.tabTable = Add<UITable>(ev, "Tabs").transform;
        view.eventTable = Host.Node(ev, "Events").transform;
        // The collider sits on the view node itself, and Shown prints whether it is enabled.
        view.col = ev.AddComponent<BoxCollider2D>();

        // These prefab assets are registered below under the pool paths they are loaded from.
        GameObject tab = GameObject.CreateAsset("TabItem");
        Add<UILabel>(tab, "Label");
        tab.AddComponent<ArchBigPopupTabButton>();
        GameObject att = GameObject.CreateAsset("EventAttendanceTypeA");
        EventAttendanceTypeA a = att.AddComponent<EventAttendanceTypeA>();
        a.itemTable = Add<UITable>(att, "Items").transform;
        a.priod = Add<UILabel>(att, "Period");
        a.desc = Add<UILabel>(att, "Desc");
        Add<UILabel>(att, "ResetTimer");
        a.resetTimer = Add<ExpiredTimeLabel>(att, "ResetTimer");
        a.lastItem = Tile(Host.Node(att, "LastItem"));
        GameObject glow = GameObject.CreateAsset("ui_backlight_blue");
        Sprite<UISprite>(glow, "", "Backlight");
        GameObject gem = GameObject.CreateAsset("EventUseGem");
        EventUseGem g = gem.AddComponent<EventUseGem>();
        g.scrollView = gem.AddComponent<UIScrollView>();
        g.wrapContent = Add<UIWrapContent>(gem, "Wrap");
        // Three quest rows sit in the gem prefab's wrap content; EventPopup claims the first one
        // that is active and cleared.
        g.eventItems = new[] { QuestRow(Host.Node(gem, "Wrap/Row0")), QuestRow(Host.Node(gem, "Wrap/Row1")), QuestRow(Host.Node(gem, "Wrap/Row2")) };
        Resources.Register("PoolPrefab/LobbyPrefab/TabItem", tab);
        Resources.Register("PoolPrefab/LobbyPrefab/EventAttendanceTypeA", att);
        Resources.Register("PoolPrefab/LobbyPrefab/AttendanceItem", Tile(GameObject.CreateAsset("AttendanceItem")).gameObject);
        Resources.Register("Effect/UI_Effect/ui_backlight_blue", glow);
        Resources.Register("PoolPrefab/LobbyPrefab/EventUseGem", gem);

        // The notice panel waits inactive and wakes on its first open, once its promotions are set.
        GameObject n = Host.Node(root, "Notice");
        n.SetActive(false);
        Add<UIPanel>(n, "");
        Add<UILabel>(n, "Btn_Notice_Event1/Label_Btn_Noice_Event");
        Add<UILabel>(n, "Btn_Notice_Event2/Label_Btn_Noice_Event");
        Add<UITexture>(n, "Texture_Notice");
        // Lobby_Notice.inst is assigned directly, so the notice can be reached through it while
        // its node is still inactive.
        Lobby_Notice.inst = n.AddComponent<Lobby_Notice>();
        Lobby_Notice.inst.tabContent = Add<UITable>(n, "Tabs").transform;
        GameObject nt = GameObject.CreateAsset("NoticeTabButton");
        NoticeTabButton ntb = nt.AddComponent<NoticeTabButton>();
        ntb.TabName = Add<UILabel>(nt, "Name");
        ntb.TabButton = nt.AddComponent<UIButton>();
        ntb.TabSprite = nt.AddComponent<UISprite>();
        ntb.tabNewIcon = Host.Node(nt, "New");
        Resources.Register("PoolPrefab/LobbyUI/NoticeTabButton", nt);
        return view;
    }

    /// Attendance records of the login: two check-ins made just now, the second on its final day.
    public static List<AttendanceEventRecord> Records()
    {
        return new List<AttendanceEventRecord>
        {
            new AttendanceEventRecord { eventId = 1, attendanceCount = 3, isActivatedNow = true, expireDtm = new DateTime(2099, 3, 5) },
            new AttendanceEventRecord { eventId = 2, attendanceCount = 4, isActivatedNow = true, expireDtm = new DateTime(2099, 12, 31) },
        };
    }

    /// Prints the shown event panels, the pushed tab and each attendance panel's completion marks.
    static void Shown(EventView view)
    {
        // The pushed tab is read from its label. With no tab pushed, FirstOrDefault gives null and
        // that field prints empty.
        Console.WriteLine("== Event popup: shown panels [{0}], pushed tab \"{1}\", collider {2}, mail mark {3}",
            string.Join(",", view.eventTable.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)),
            view.tabTable.GetComponentsInChildren<ArchBigPopupTabButton>(true).Where(t => t.isPushed).Select(t => t.GetComponentInChildren<UILabel>(true).text).FirstOrDefault(),
            view.col.enabled, view.mailIcon.newMark.activeSelf);
        // Inactive panels are included because true is passed. Each panel prints one mark per
        // item, 1 where its stamp is active, then the last tile's mark.
        foreach (EventAttendanceTypeA a in view.eventTable.GetComponentsInChildren<EventAttendanceTypeA>(true))
            Console.WriteLine("   {0}: marks [{1}] last {2}", a.desc.text, string.Join(",", a.itemList.Select(i => i.complete.activeSelf ? 1 : 0)), a.lastItem.complete.activeSelf ? 1 : 0);
    }

    static void EventPopup()
    {
        Engine.Reset();
        GameServer.Reset();
        GoodsArt();
        LocalizationDB.language = SupportLanguage.English;
        // The login's attendance records, the bear-point reward and an empty notice are all set
        // before the popup is built.
        Lobby.inst.lobby.AttendanceEventRecords = Records();
        Lobby.inst.lobby.lastRewardBP = 40;
        Lobby.inst.lobby.PromotionNotice = null;
        GameObject root = Host.Node(null, "UI Root");
        EventView view = BuildEventPopup(root);
        Engine.Step();

        // The lobby opens the event popup after login and asks for the promotion notice after it.
        view.IsOpenNoticeAfterClose = true;
        BigPopupControl.inst.ShowBigPopup<EventView>();
        Engine.Run(0.3f);
        // The first Popups call shows what the open raised. Each Close after it dismisses one
        // popup, and the printouts track what comes up next.
        Popups("on open");
        Host.Show("Event popup: first open", view.gameObject);
        PopUpControl.inst.Close();
        Engine.Run(0.3f);
        Popups("after closing the first");
        Shown(view);
        PopUpControl.inst.Close();
        Engine.Run(1.5f);
        Popups("after closing the second");
        Shown(view);

        // The last tab built is clicked, and the panels are printed again.
        view.tabTable.GetChild(view.tabTable.childCount - 1).GetComponent<UIButton>().OnClick();
        Shown(view);
        EventUseGem gem = view.GetComponentInChildren<EventUseGem>();
        // Claims the first row that is both active and cleared; First throws if there is none.
        gem.eventItems.First(x => x.gameObject.activeSelf && x.IsCleared()).onButton();
        Engine.Step();
        Popups("after claiming the gem quest");
        Host.Show("Event popup: gem-event tab after the claim", gem.gameObject);

        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        // Prints whether closing opened the notice, and the titles of its promotions.
        Console.WriteLine("== Event popup: closed; notice opened: {0} with [{1}]", Lobby_Notice.inst.IsOpened(), string.Join(", ", Lobby_Notice.inst.promotions.Select(x => x.title)));
        // The list is cleared so the second open's printout holds only what that open raises.
        PopUpControl.inst.opened.Clear();
        BigPopupControl.inst.ShowBigPopup<EventView>();
        Engine.Run(0.3f);
        Shown(view);
        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        Popups("after the second open and close");
        Shown(view);
        // Restores Korean for the screens that follow.
        LocalizationDB.language = SupportLanguage.Korean;
    }

    /// The quest manager with the lobby's quest panel, its progress bar and expiry label.
    static void Quests()
    {
        Engine.Reset();
        GameServer.Reset();
        GoodsArt();
        GameObject root = Host.Node(null, "UI Root");
        LobbyQuestManager qm = BuildQuestManager(root);
        // The panel stays null until it is built, so the state line prints "not built" before
        // then.
        Lobby_Quest panel = null;
        Engine.Step();
        // Each reward the manager reports is printed together with its expired flag.
        qm.OnGetRewards += (expired, goods) => Console.WriteLine("   reward (expired {0}): {1}", expired, goods.GetNameWithAmount());
        // Each quest prints as its id, plus R when rewarded or else C when cleared, so rewarded
        // wins. For example, "3R,4C,5" means quest 3 is rewarded, 4 is cleared and 5 is open.
        Action<string> state = (when) => Console.WriteLine("== Quests {0}: quests [{1}], gem [{2}], refresh required {3}, daily {4}/{5} complete {6}, weekly {7}/{8}, gem event on {9}, panel rows [{10}]",
            when, qm.questProgresses == null ? "" : string.Join(",", qm.questProgresses.Select(q => q.questId + (q.rewarded ? "R" : q.cleared ? "C" : ""))),
            qm.gemEventProgress == null ? "" : string.Join(",", qm.gemEventProgress.Select(q => q.questId + (q.rewarded ? "R" : q.cleared ? "C" : ""))),
            qm.isRefershRequired(), qm.completeQuestCount(QuestRenewalType.DAILY), qm.totalQuestCount(QuestRenewalType.DAILY), qm.questComplete(QuestRenewalType.DAILY),
            qm.completeQuestCount(QuestRenewalType.WEEKLY), qm.totalQuestCount(QuestRenewalType.WEEKLY), qm.IsOnGemEvent(), panel == null ? "not built" : QuestRows(panel));
        state("before loading");
        // Both loads are started before a single step, and their callbacks print their results.
        qm.Refresh(ok => Console.WriteLine("   Refresh: " + ok));
        qm.Refresh_GemEvent(ok => Console.WriteLine("   Refresh_GemEvent: " + ok));
        Engine.Step();
        // The panel is built and first opened only after both loads, the order the state label
        // names.
        panel = BuildQuestPanel(root);
        panel.open();
        Engine.Step();
        state("after Refresh and Refresh_GemEvent, the panel first opened after them");
        Engine.Run(0.5f);
        Host.Show("Quest panel", panel.gameObject);

        // A double tap on the claim button sends two claims before the first answer arrives.
        LobbyQuestItem row = panel.items.First(x => x.IsCleared() && x.GetComponentInChildren<UILabel>().text.StartsWith("게임"));
        // Both taps come before any step, so the second claim goes out before the first is
        // answered.
        row.onButton();
        row.onButton();
        Engine.Step();
        Popups("after the double claim");
        state("after the double claim");
        // Claims every weekly quest and the first cleared gem quest; First throws if no gem quest
        // is cleared.
        qm.clearAll(QuestRenewalType.WEEKLY);
        qm.clear_GemEvent(qm.gemEventProgress.First(x => x.cleared));
        Engine.Step();
        state("after clearAll(WEEKLY) and clear_GemEvent");
        // Refresh is given the server's list directly, so there is no callback and no step before
        // the printout.
        qm.Refresh(GameServer.quests);
        state("after Refresh(list) with the server's list");
        Host.Show("Quest panel after the claims", panel.gameObject);

        // The bar's three components share one node, and init(2, 5) is called after a step with
        // all of them in place.
        QuestProgressBar bar = Add<QuestProgressBar>(root, "Bar");
        Add<UIProgressBar>(root, "Bar");
        Add<UILabel>(root, "Bar");
        Engine.Step();
        bar.init(2, 5);
        Console.WriteLine("== Quests: progress bar {0} \"{1}\"", bar.GetComponent<UIProgressBar>().value, bar.GetComponent<UILabel>().text);
        Add<UILabel>(root, "Expiry");
        Quest_ExpiredTimeLabel expiry = Add<Quest_ExpiredTimeLabel>(root, "Expiry");
        expiry.RenewalType = QuestRenewalType.DAILY;
        // The expiry is set 8 h ahead, 5 h ahead and 1 h in the past, each plus 30 s, and the
        // label is printed after one step for each.
        foreach (double hours in new[] { 8.0, 5.0, -1.0 })
        {
            expiry.setDateTime(DateTime.UtcNow.AddHours(hours).AddSeconds(30), null);
            Engine.Step();
            Console.WriteLine("== Quests: daily expiry in {0}h: \"{1}\"", hours, expiry.GetComponent<UILabel>().text);
        }
    }
}

/*
 * Jobs 3, 4 and 8: character stat popup, roster and promotion animation.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using FMODUnity;
using UnityEngine;

public static partial class Program
{
    public static void CharacterJobs()
    {
        CharacterStat();
        Roster();
    }

    /// A button calling target.method with the ButtonProperty carrying number.
    static ButtonProperty NumberButton(MonoBehaviour target, string method, GameObject go, int number)
    {
        ButtonProperty property = go.AddComponent<ButtonProperty>();
        property.optionNumber = number;
        EventDelegate click = new EventDelegate(target, method);
        click.parameters[0].obj = property;
        go.AddComponent<UIButton>().onClick.Add(click);
        return property;
    }

    /// Job 3: the big popup with the stat view as the scene holds it: stat columns, traits text with the
    /// wiki button, a mastery grid of seven slots and one tab per grade.
    public static CharacterStatView BuildCharacterStat(GameObject root)
    {
        Add<UIPanel>(root, "WaitingMatch");
        Add<Lobby_WaitingMatch>(root, "WaitingMatch");
        Add<UIPanel>(root, "BigPopup");
        Add<BigPopupControl>(root, "BigPopup").closeButton = Host.Node(root, "BigPopup/Close");
        GameObject v = Host.Node(root, "BigPopup/CharacterStat");
        v.SetActive(false);
        foreach (string label in new[] { "Column", "LowValues", "HighValues" })
            Add<UILabel>(v, "Stat/" + label);
        Add<CharacterStatItem>(v, "Stat");
        Add<UILabel>(v, "Desc/Label");
        CharacterDescItem desc = Add<CharacterDescItem>(v, "Desc");
        Host.Node(v, "Desc/WikiButton").AddComponent<UIButton>().onClick.Add(new EventDelegate(desc, "OnClickWikiButton"));
        for (int i = 0; i < 7; i++)
        {
            Add<UILabel>(v, "Mastery/MasteryGrid/Slot" + i + "/Label");
            Host.Node(v, "Mastery/MasteryGrid/Slot" + i + "/Tooltip");
            Add<MasteryItem>(v, "Mastery/MasteryGrid/Slot" + i);
        }
        Add<CharacterMasteryItem>(v, "Mastery");
        CharacterStatView view = v.AddComponent<CharacterStatView>();
        foreach (CharacterGrade grade in Enum.GetValues(typeof(CharacterGrade)))
        {
            GameObject tab = Host.Node(v, "Tabs/" + grade);
            Sprite<UISprite>(tab, "", "Tab");
            tab.AddComponent<ArchTabButton>();
            NumberButton(view, "OnGradeChange", tab, (int)grade);
        }
        return view;
    }

    static void CharacterStat()
    {
        Engine.Reset();
        GameServer.Reset();
        PopUpControl.inst.opened.Clear();
        GameObject root = Host.Node(null, "UI Root");
        CharacterStatView view = BuildCharacterStat(root);
        Engine.Step();

        BigPopupControl.inst.ShowBigPopup<CharacterStatView>();
        view.SetCharacterData(GameDB.character.Find(2), CharacterGrade.THREE_STAR);
        Engine.Step();
        Func<string, string> text = (path) => view.transform.Find(path).GetComponent<UILabel>().text.Replace("\n\n\n", ", ").Replace("\n", " / ");
        Host.Show("Character stat: Mira at grade THREE_STAR", view.gameObject);
        Tap(view.gameObject, "Tabs/FIVE_STAR");
        Console.WriteLine("== Character stat: FIVE_STAR tab: now {0}, max {1}", text("Stat/LowValues"), text("Stat/HighValues"));
        Tap(view.gameObject, "Tabs/ONE_STAR");
        Console.WriteLine("== Character stat: ONE_STAR tab: now {0}, max {1}", text("Stat/LowValues"), text("Stat/HighValues"));

        LocalizationDB.language = SupportLanguage.Japanese;
        Tap(view.gameObject, "Desc/WikiButton");
        LocalizationDB.language = SupportLanguage.Korean;
        Lobby_WaitingMatch.inst.isWaiting = true;
        Tap(view.gameObject, "Desc/WikiButton");
        Lobby_WaitingMatch.inst.isWaiting = false;
        Popups("after the wiki button in Japanese, then while waiting for a match");
        PopUpControl.inst.opened.Clear();
        Tap(view.gameObject, "Desc/WikiButton");
        Console.WriteLine("== Character stat: wiki button: opened {0}", Application.LastOpenedURL);
        view.SetCharacterData(GameDB.character.Find(5), CharacterGrade.ONE_STAR);
        Console.WriteLine("== Character stat: {0}: mastery {1}", text("Desc/Label"), string.Join(", ", view.GetComponentsInChildren<MasteryItem>().Select(m => m.transform.Find("Label").GetComponent<UILabel>().text)));
        Tap(view.gameObject, "Desc/WikiButton");
        Popups("after the wiki button of a character without an address");

        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        Tap(view.gameObject, "Tabs/TWO_STAR");
        Console.WriteLine("== Character stat: closed: view active {0}; a grade tab after closing leaves {1}", view.gameObject.activeSelf, text("Stat/LowValues"));
    }

    /// The card prefab the roster rows load: picture, fade, frame, top, bottom and extra strips.
    public static void CardPrefab()
    {
        GameObject card = GameObject.CreateAsset("LobbyItemCard_250");
        Sprite<UISprite>(card, "", "Card_250").SetDimensions(250, 360);
        Lobby250Item item = card.AddComponent<Lobby250Item>();
        item.textureObject = Add<UITexture>(card, "Texture");
        item.fade = Sprite<UISprite>(card, "Fade", "Fade").gameObject;
        item.fadeLabel = Add<UILabel>(card, "Fade/Label");
        item.frame_add = Sprite<UISprite>(card, "Frame", "Frame");
        item.uiButton = card.AddComponent<UIButton>();
        LobbyItemTop top = item.top = Add<LobbyItemTop>(card, "Top");
        top.topLabel = Add<UILabel>(card, "Top/Label");
        top.tag_sprite = Sprite<UISprite>(card, "Top/Tag", "Tag_Discount");
        top.tag_label = Add<UILabel>(card, "Top/Tag/Label");
        top.newIcon = Sprite<UISprite>(card, "Top/New", "Icon_New").gameObject;
        top.liveIcon = Sprite<UISprite>(card, "Top/Live2D", "Icon_Live2D");
        top.tagNew = Sprite<UISprite>(card, "Top/TagNew", "Tag_New").gameObject;
        top.tagUpdate = Sprite<UISprite>(card, "Top/TagComingSoon", "Tag_ComingSoon").gameObject;
        LobbyItemBottom bottom = item.bottom = Add<LobbyItemBottom>(card, "Bottom");
        bottom.label = Add<UILabel>(card, "Bottom/Label");
        bottom.addLabel = Add<UILabel>(card, "Bottom/AddLabel");
        bottom.secondLabel = Add<UILabel>(card, "Bottom/SecondLabel");
        bottom.icon = Add<UISprite>(card, "Bottom/Icon");
        bottom.subLabel = Add<UILabel>(card, "Bottom/SubLabel");
        LobbyItemAdd add = item.add = Add<LobbyItemAdd>(card, "Add");
        add.freetrial = Sprite<UISprite>(card, "Add/FreeTrial", "Badge_Trial").gameObject;
        add.deadMark = Add<CharacterDeadMark>(card, "Add/DeadMark");
        Add<UILabel>(card, "Add/DeadMark/Label");
        add.grade = Add<LobbyItemGrade>(card, "Add/Grade");
        add.grade.grid = Add<UIGrid>(card, "Add/Grade");
        add.grade.stars = Enumerable.Range(0, 5).Select(i => Sprite<UISprite>(card, "Add/Grade/Star" + i, "Star").gameObject).ToArray();
        Resources.Register("PoolPrefab/LobbyPrefab/LobbyItemCard_250", card);
        Resources.Register("Character/256", new Texture2D(256, 256) { name = "256" });
        foreach (int skin in new[] { 101, 201, 301, 401, 501 })
            Resources.Register("Character/Full/" + skin, new Texture2D(512, 1024) { name = skin.ToString() });
    }

    /// Job 4: the main menu with the character container (weapon tabs, two card rows in the wrap
    /// content) and the character detail panel it opens.
    public static CharacterContainerView BuildRoster(GameObject root)
    {
        CardPrefab();
        Add<Lobby_Product_Manager>(root, "Lobby");
        Add<UIPanel>(root, "MainMenu");
        Lobby_MainMenu menu = Add<Lobby_MainMenu>(root, "MainMenu");
        Add<UIPanel>(root, "CharacterDetail");
        Add<LobbyCharacterDetail>(root, "CharacterDetail").nameLabel = Add<UILabel>(root, "CharacterDetail/Name");
        GameObject c = Host.Node(root, "MainMenu/Character");
        c.SetActive(false);
        Add<UIScrollView>(c, "Table/WrapScrollView");
        Add<UIWrapContent>(c, "Table/WrapScrollView/WrapContent");
        for (int row = 0; row < 2; row++)
            Add<Lobby250ItemGroup>(c, "Table/WrapScrollView/WrapContent/Row" + row);
        CharacterContainerView container = c.AddComponent<CharacterContainerView>();
        foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)))
        {
            GameObject tab = Host.Node(c, "Tab/" + (weapon == WeaponType.NONE ? "ALL" : weapon.ToString()));
            tab.AddComponent<ArchTabButton>();
            NumberButton(container, "OnTabChange", tab, (int)weapon);
        }
        menu.containers[(int)ContainerTab.Character] = container;
        return container;
    }

    /// The cards the roster shows, one line each: name, grade stars, trial, fade, tags, frame, dead mark.
    public static string[] Cards(CharacterContainerView container)
    {
        return container.GetComponentsInChildren<Lobby250Item>().Select(card =>
        {
            Func<string, bool> on = (path) => card.transform.Find(path).gameObject.activeSelf;
            return string.Join(" ", new[] { card.bottom.secondLabel.text,
                on("Add/Grade") ? card.add.grade.stars.Count(s => s.activeSelf) + " stars" : "", on("Add/FreeTrial") ? "trial" : "",
                on("Fade") ? "faded" : "", on("Top/Tag") ? "sale " + card.top.tag_label.text : "", on("Top/TagNew") ? "NEW" : "",
                on("Top/TagComingSoon") ? "COMING SOON" : "", on("Frame") ? "selected" : "",
                on("Add/DeadMark") ? "dead " + card.transform.Find("Add/DeadMark/Label").GetComponent<UILabel>().text : "" }.Where(x => x != ""));
        }).ToArray();
    }

    static void Roster()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname, activeCharacterNum = GameServer.user.activeCharacterNum });
        GameObject root = Host.Node(null, "UI Root");
        CharacterContainerView container = BuildRoster(root);
        Engine.Step();

        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Character, (int)WeaponType.NONE);
        Engine.Run(0.5f);
        Console.WriteLine("== Roster: all characters:\n   {0}", string.Join("\n   ", Cards(container)));
        foreach (string weapon in new[] { "BLADE", "STAB", "GUN" })
        {
            Tap(container.gameObject, "Tab/" + weapon);
            Engine.Step();
            Console.WriteLine("== Roster: tab {0}: [{1}], pushed {2}", weapon, string.Join(" | ", Cards(container)),
                string.Join(",", container.GetComponentsInChildren<ArchTabButton>().Where(t => t.isPushed).Select(t => t.name)));
        }
        container.ShowCategory(99);
        Console.WriteLine("== Roster: category 99: {0} cards", Cards(container).Length);

        container.GetComponentsInChildren<Lobby250Item>()[1].uiButton.OnClick();
        Engine.Run(0.5f);
        Console.WriteLine("== Roster: card 2 clicked: main menu opened {0}, roster shown {1}, detail opened {2} on \"{3}\", playing [{4}]",
            Lobby_MainMenu.inst.IsOpened(), container.gameObject.activeSelf, LobbyCharacterDetail.inst.IsOpened(), LobbyCharacterDetail.inst.nameLabel.text, Sounds());
    }
}

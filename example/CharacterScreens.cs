/*
 * Character stat popup, roster and promotion animation.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using FMODUnity;
using UnityEngine;

public static partial class Program
{
    public static void CharacterScreens()
    {
        // The three screens run in this order, and each one starts from its own Engine.Reset and
        // GameServer.Reset.
        CharacterStat();
        Roster();
        Promotion();
    }

    /// A button calling target.method with the ButtonProperty carrying number.
    static ButtonProperty NumberButton(MonoBehaviour target, string method, GameObject go, int number)
    {
        ButtonProperty property = go.AddComponent<ButtonProperty>();
        property.optionNumber = number;
        // The EventDelegate names the method by string, and parameters[0] is that method's first
        // argument. The method must therefore take one parameter, which receives this
        // ButtonProperty on every click.
        EventDelegate click = new EventDelegate(target, method);
        click.parameters[0].obj = property;
        go.AddComponent<UIButton>().onClick.Add(click);
        return property;
    }

    /// The big popup with the stat view as the scene holds it: stat columns, traits text with the
    /// wiki button, a mastery grid of seven slots and one tab per grade.
    public static CharacterStatView BuildCharacterStat(GameObject root)
    {
        Add<UIPanel>(root, "WaitingMatch");
        Add<Lobby_WaitingMatch>(root, "WaitingMatch");
        Add<UIPanel>(root, "BigPopup");
        Add<BigPopupControl>(root, "BigPopup").closeButton = Host.Node(root, "BigPopup/Close");
        // The stat view is built inactive, and ShowBigPopup below is called before any data is set
        // on it.
        GameObject v = Host.Node(root, "BigPopup/CharacterStat");
        v.SetActive(false);
        // Three labels sit under Stat. The harness reads LowValues as the current values and
        // HighValues as the maxima.
        foreach (string label in new[] { "Column", "LowValues", "HighValues" })
            Add<UILabel>(v, "Stat/" + label);
        Add<CharacterStatItem>(v, "Stat");
        Add<UILabel>(v, "Desc/Label");
        CharacterDescItem desc = Add<CharacterDescItem>(v, "Desc");
        // The wiki button calls OnClickWikiButton on the desc item with no ButtonProperty, unlike
        // the numbered tab buttons.
        Host.Node(v, "Desc/WikiButton").AddComponent<UIButton>().onClick.Add(new EventDelegate(desc, "OnClickWikiButton"));
        // Seven mastery slots, Slot0 to Slot6, each get a label, a tooltip node and a MasteryItem.
        // The mastery printout reads each slot's label.
        for (int i = 0; i < 7; i++)
        {
            Add<UILabel>(v, "Mastery/MasteryGrid/Slot" + i + "/Label");
            Host.Node(v, "Mastery/MasteryGrid/Slot" + i + "/Tooltip");
            Add<MasteryItem>(v, "Mastery/MasteryGrid/Slot" + i);
        }
        Add<CharacterMasteryItem>(v, "Mastery");
        CharacterStatView view = v.AddComponent<CharacterStatView>();
        // There is one tab per CharacterGrade value, named by the enum name, so Tap(view,
        // "Tabs/FIVE_STAR") finds it. Its optionNumber is the grade's integer value, which
        // OnGradeChange receives.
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
        // Popups left open by an earlier screen are cleared so they do not show up in this
        // screen's printouts.
        PopUpControl.inst.opened.Clear();
        GameObject root = Host.Node(null, "UI Root");
        CharacterStatView view = BuildCharacterStat(root);
        Engine.Step();

        BigPopupControl.inst.ShowBigPopup<CharacterStatView>();
        // The data is set after ShowBigPopup, on the same view instance the popup holds.
        view.SetCharacterData(GameDB.character.Find(2), CharacterGrade.THREE_STAR);
        Engine.Step();
        // Puts a label's text on one line: triple newlines become ", " before single ones become "
        // / ", so "a\n\n\nb\nc" reads "a, b / c". Swapping the two replacements would turn the
        // triple newline into " /  /  / ".
        Func<string, string> text = (path) => view.transform.Find(path).GetComponent<UILabel>().text.Replace("\n\n\n", ", ").Replace("\n", " / ");
        Host.Show("Character stat: Mira at grade THREE_STAR", view.gameObject);
        Tap(view.gameObject, "Tabs/FIVE_STAR");
        Console.WriteLine("== Character stat: FIVE_STAR tab: now {0}, max {1}", text("Stat/LowValues"), text("Stat/HighValues"));
        Tap(view.gameObject, "Tabs/ONE_STAR");
        Console.WriteLine("== Character stat: ONE_STAR tab: now {0}, max {1}", text("Stat/LowValues"), text("Stat/HighValues"));

        // The first wiki tap happens in Japanese; the second happens in Korean while a match is
        // being waited for. Both settings are put back afterwards, and one Popups call prints
        // whatever either tap opened.
        LocalizationDB.language = SupportLanguage.Japanese;
        Tap(view.gameObject, "Desc/WikiButton");
        LocalizationDB.language = SupportLanguage.Korean;
        Lobby_WaitingMatch.inst.isWaiting = true;
        Tap(view.gameObject, "Desc/WikiButton");
        Lobby_WaitingMatch.inst.isWaiting = false;
        Popups("after the wiki button in Japanese, then while waiting for a match");
        PopUpControl.inst.opened.Clear();
        Tap(view.gameObject, "Desc/WikiButton");
        // With the popups cleared and neither setting active, this tap's result is read from
        // Application.LastOpenedURL.
        Console.WriteLine("== Character stat: wiki button: opened {0}", Application.LastOpenedURL);
        // The host button's click runs SetCharacterData through a lambda EventDelegate, so this
        // change comes from inside a button click rather than a direct call.
        Host.Node(root, "HostButton").AddComponent<UIButton>().onClick.Add(new EventDelegate(() => view.SetCharacterData(GameDB.character.Find(5), CharacterGrade.FIVE_STAR)));
        Tap(root, "HostButton");
        Console.WriteLine("== Character stat: Kaito at FIVE_STAR from a button's click: now {0}, max {1}", text("Stat/LowValues"), text("Stat/HighValues"));
        // A direct call follows with the same character at ONE_STAR, and the desc label and all
        // seven mastery labels are printed.
        view.SetCharacterData(GameDB.character.Find(5), CharacterGrade.ONE_STAR);
        Console.WriteLine("== Character stat: {0}: mastery {1}", text("Desc/Label"), string.Join(", ", view.GetComponentsInChildren<MasteryItem>().Select(m => m.transform.Find("Label").GetComponent<UILabel>().text)));
        // The popup list was last cleared before the earlier plain wiki tap, so this printout also
        // holds anything that tap opened.
        Tap(view.gameObject, "Desc/WikiButton");
        Popups("after the wiki button of a character without an address");

        // After the close and a 0.5 s run, a grade tab is tapped on the closed view to see what
        // the stat text is left at.
        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        Tap(view.gameObject, "Tabs/TWO_STAR");
        Console.WriteLine("== Character stat: closed: view active {0}; a grade tab after closing leaves {1}", view.gameObject.activeSelf, text("Stat/LowValues"));
    }

    /// The card prefab the roster rows load: picture, fade, frame, top, bottom and extra strips.
    public static void CardPrefab()
    {
        // The card is an asset, not a scene node. It is registered further down under the pool
        // path the roster rows load it from.
        GameObject card = GameObject.CreateAsset("LobbyItemCard_250");
        Sprite<UISprite>(card, "", "Card_250").SetDimensions(250, 360);
        Lobby250Item item = card.AddComponent<Lobby250Item>();
        item.textureObject = Add<UITexture>(card, "Texture");
        item.fade = Sprite<UISprite>(card, "Fade", "Fade").gameObject;
        item.fadeLabel = Add<UILabel>(card, "Fade/Label");
        item.frame_add = Sprite<UISprite>(card, "Frame", "Frame");
        item.uiButton = card.AddComponent<UIButton>();
        // The top, bottom and add strips are components on child nodes. Each is assigned to the
        // item and has its own widgets filled in.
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
        // Five star nodes; Cards counts the active ones to print "n stars".
        add.grade.stars = Enumerable.Range(0, 5).Select(i => Sprite<UISprite>(card, "Add/Grade/Star" + i, "Star").gameObject).ToArray();
        Resources.Register("PoolPrefab/LobbyPrefab/LobbyItemCard_250", card);
        // One 256-pixel picture is registered, plus one 512x1024 full picture for each of the five
        // skin numbers listed.
        Resources.Register("Character/256", new Texture2D(256, 256) { name = "256" });
        foreach (int skin in new[] { 101, 201, 301, 401, 501 })
            Resources.Register("Character/Full/" + skin, new Texture2D(512, 1024) { name = skin.ToString() });
    }

    /// The main menu with the character container (weapon tabs, two card rows in the wrap
    /// content) and the character detail panel it opens.
    public static CharacterContainerView BuildRoster(GameObject root)
    {
        // The card prefab is registered first, so the rows can load it once the roster is shown.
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
        // Two rows, Row0 and Row1, sit under the wrap content.
        for (int row = 0; row < 2; row++)
            Add<Lobby250ItemGroup>(c, "Table/WrapScrollView/WrapContent/Row" + row);
        CharacterContainerView container = c.AddComponent<CharacterContainerView>();
        // There is one tab per WeaponType, named by its value, except NONE, which is named ALL.
        // Its optionNumber is the value's integer, which OnTabChange receives.
        foreach (WeaponType weapon in Enum.GetValues(typeof(WeaponType)))
        {
            GameObject tab = Host.Node(c, "Tab/" + (weapon == WeaponType.NONE ? "ALL" : weapon.ToString()));
            tab.AddComponent<ArchTabButton>();
            NumberButton(container, "OnTabChange", tab, (int)weapon);
        }
        // The container goes into the menu's slot indexed by ContainerTab.Character, the tab
        // Roster passes to ShowContainer.
        menu.containers[(int)ContainerTab.Character] = container;
        return container;
    }

    /// The cards the roster shows, one line each: name, grade stars, trial, fade, tags, frame, dead mark.
    public static string[] Cards(CharacterContainerView container)
    {
        // Each card gives one line: its second bottom label, then a word for each state that is
        // on. Parts that are off give "" and are dropped, so a card can read "name 3 stars
        // selected".
        return container.GetComponentsInChildren<Lobby250Item>().Select(card =>
        {
            // Every path read here exists in CardPrefab. Find on any other path would return null
            // and throw at .gameObject.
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
        // The lobby user copies only the server user's number, name and active character.
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname, activeCharacterNum = GameServer.user.activeCharacterNum });
        GameObject root = Host.Node(null, "UI Root");
        CharacterContainerView container = BuildRoster(root);
        Engine.Step();

        // Passing (int)WeaponType.NONE selects the ALL tab's list for the first printout.
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Character, (int)WeaponType.NONE);
        Engine.Run(0.5f);
        Console.WriteLine("== Roster: all characters:\n   {0}", string.Join("\n   ", Cards(container)));
        foreach (string weapon in new[] { "BLADE", "STAB", "GUN" })
        {
            // Each tap goes through the tab's UIButton to OnTabChange. The printout also names
            // every tab whose isPushed is set, so a tab left pushed from an earlier tap would
            // show.
            Tap(container.gameObject, "Tab/" + weapon);
            Engine.Step();
            Console.WriteLine("== Roster: tab {0}: [{1}], pushed {2}", weapon, string.Join(" | ", Cards(container)),
                string.Join(",", container.GetComponentsInChildren<ArchTabButton>().Where(t => t.isPushed).Select(t => t.name)));
        }
        // 99 is passed straight to ShowCategory, without a tab tap, and only the number of cards
        // left is printed.
        container.ShowCategory(99);
        Console.WriteLine("== Roster: category 99: {0} cards", Cards(container).Length);

        // Clicks the card at index 1, which the printout calls card 2, and reports the menu,
        // roster and detail states after 0.5 s.
        container.GetComponentsInChildren<Lobby250Item>()[1].uiButton.OnClick();
        Engine.Run(0.5f);
        Console.WriteLine("== Roster: card 2 clicked: main menu opened {0}, roster shown {1}, detail opened {2} on \"{3}\", playing [{4}]",
            Lobby_MainMenu.inst.IsOpened(), container.gameObject.activeSelf, LobbyCharacterDetail.inst.IsOpened(), LobbyCharacterDetail.inst.nameLabel.text, Sounds());
    }

    /// The promotion panel as the scene holds it: result labels, the hanging frame with the
    /// character's name, profile, five grade stars and the rating shine, the wing and the confirm button.
    public static LobbyPromotionAni BuildPromotion(GameObject root)
    {
        Add<UIPanel>(root, "CharacterDetail");
        Add<LobbyCharacterDetail>(root, "CharacterDetail").nameLabel = Add<UILabel>(root, "CharacterDetail/Name");
        GameObject p = Host.Node(root, "Promotion");
        // The promotion node is built inactive; SetAni in Promotion is the first call made on it.
        p.SetActive(false);
        Add<UIPanel>(p, "");
        Add<UILabel>(p, "Panel/Result");
        Add<UILabel>(p, "Panel/ResultFail");
        Sprite<UISprite>(p, "Panel/Subject/SubjectLope", "Lope");
        Sprite<UISprite>(p, "Panel/Subject/SubjectLope/SubjectClip", "Clip");
        Sprite<UISprite>(p, "Panel/Subject/SubjectWhiteEffect", "WhiteEffect");
        Sprite<UISprite>(p, "Panel/Subject/SubjectFame", "Frame");
        Add<UITexture>(p, "Panel/Subject/SubjectFame/Profile");
        Add<UISprite>(p, "Panel/Subject/SubjectFame/GradeEffect");
        Add<UILabel>(p, "Panel/Subject/SubjectFame/Name");
        // Five stars sit under Grade; PromotionState prints the width of each active one.
        for (int i = 0; i < 5; i++)
            Sprite<UISprite>(p, "Panel/Subject/SubjectFame/Grade/Star" + i, "Star");
        Sprite<UISprite>(p, "Panel/ConfirmButton", "Button");
        LobbyPromotionAni ani = p.AddComponent<LobbyPromotionAni>();
        ani.wing = Sprite<UISprite>(p, "Panel/Subject/Wing", "Wing").gameObject;
        Button(ani, "OnClickButton", Host.Node(p, "Panel/ConfirmButton"), "Confirm");
        // Profile textures are registered for skin numbers 101 and 201; the promoted character in
        // Promotion has skin 101.
        foreach (int skin in new[] { 101, 201 })
            Resources.Register("Character/Profile/" + skin, new Texture2D(128, 128) { name = "profile " + skin });
        return ani;
    }

    /// What the promotion panel shows now: labels, stars with their sizes, shine, wing, confirm button, frame height.
    public static string PromotionState(LobbyPromotionAni ani)
    {
        // at throws if the path is missing under Panel. label gives "-" for an inactive label, so
        // hidden text is never printed.
        Func<string, GameObject> at = (path) => ani.transform.Find("Panel/" + path).gameObject;
        Func<string, string> label = (path) => at(path).activeSelf ? at(path).GetComponent<UILabel>().text : "-";
        Transform stars = at("Subject/SubjectFame/Grade").transform;
        // The frame's y position prints with no decimals. The shine field is the GradeEffect
        // sprite name, or "off" while that node is inactive.
        return string.Format("opened {0}, busy {1}; result \"{2}\" \"{3}\"; frame {4} \"{5}\" at y {6:0}; stars [{7}]; shine {8}; wing {9}; confirm {10}",
            ani.IsOpened(), ani.IsDoingAction, label("Result"), label("ResultFail"), at("Subject/SubjectFame").activeSelf ? "shown" : "hidden", label("Subject/SubjectFame/Name"),
            at("Subject").transform.localPosition.y,
            string.Join(" ", Enumerable.Range(0, stars.childCount).Select(i => stars.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<UISprite>().width)),
            at("Subject/SubjectFame/GradeEffect").activeSelf ? at("Subject/SubjectFame/GradeEffect").GetComponent<UISprite>().spriteName : "off",
            ani.wing.activeSelf ? "on" : "off", at("ConfirmButton").activeSelf ? "shown" : "hidden");
    }

    static void Promotion()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        GameObject root = Host.Node(null, "UI Root");
        LobbyPromotionAni ani = BuildPromotion(root);
        Engine.Step();
        // The lobby's entered character is set before any promotion, so the closing printouts can
        // show whether a promotion replaced it.
        Lobby.inst.lobby.UpdateEnterCharacter(GameServer.characters[0]);

        // The character detail's promotion answer: Dorian went from THREE_STAR to FOUR_STAR.
        Character promoted = new Character { characterNum = 1, characterClass = 1, characterGrade = CharacterGrade.FOUR_STAR, characterPurchaseType = CharacterPurchaseType.ETERNAL, activeCharacterSkinType = 101 };
        // This is the success run; the new grade is passed before the old one.
        ani.SetAni(true, promoted, CharacterGrade.FOUR_STAR, CharacterGrade.THREE_STAR);
        // The runs add up, so states are printed at 0.2, 2.2, 3.7, 5.0, 6.0, 7.0 and 10.0 s of run
        // time after SetAni.
        foreach (float t in new[] { 0.2f, 2.0f, 1.5f, 1.3f, 1.0f, 1.0f, 3.0f })
        {
            Engine.Run(t);
            Console.WriteLine("== Promotion success, {0:0.0} s: {1}", Time.time, PromotionState(ani));
        }
        // The sounds started so far are listed by their path.
        Console.WriteLine("== Promotion success closed: lobby's character {0} at {1}, detail on class {2} \"{3}\"; sounds so far [{4}]",
            Lobby.inst.lobby.EnterCharacter.CharData.Name, Lobby.inst.lobby.EnterCharacter.characterGrade, LobbyCharacterDetail.inst.selectedCharacterClass,
            LobbyCharacterDetail.inst.nameLabel.text, string.Join(", ", RuntimeManager.Started.Select(x => x.path)));

        Character mira = GameServer.characters[1];
        // This is the fail run on the second server character, with THREE_STAR as the new grade
        // and TWO_STAR as the old one.
        ani.SetAni(false, mira, CharacterGrade.THREE_STAR, CharacterGrade.TWO_STAR);
        Engine.Run(3f);
        Console.WriteLine("== Promotion fail, 3 s: {0}", PromotionState(ani));
        // The fail case is closed by the Confirm tap, and the printout then shows the lobby's
        // character and the detail panel once more.
        Tap(ani.gameObject, "Panel/ConfirmButton");
        Engine.Run(0.5f);
        Console.WriteLine("== Promotion fail, Confirm: {0}; lobby's character still {1}, detail on class {2} \"{3}\"", PromotionState(ani),
            Lobby.inst.lobby.EnterCharacter.CharData.Name, LobbyCharacterDetail.inst.selectedCharacterClass, LobbyCharacterDetail.inst.nameLabel.text);
    }
}

/*
 * Jobs 3, 4 and 8: character stat popup, roster and promotion animation.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using UnityEngine;

public static partial class Program
{
    public static void CharacterJobs()
    {
        CharacterStat();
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
}

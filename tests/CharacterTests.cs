/*
 * Exercises the character screens through a simulated engine and fake server. Each test resets
 * Engine and GameServer, builds one screen under a fresh "UI Root" node and steps the engine once
 * before driving it. It then uses taps, direct calls and timed Engine.Run calls, and checks
 * labels, popups, the last opened URL and FMOD voices. The tests cover the stat popup's grade
 * tabs, mastery order and wiki-button guards, the roster's sort and weapon filter, and both result
 * branches of the promotion animation.
 */
using System.Linq;
using BlackSurvival.Model;
using Sw.Lobby.Localization;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    [Fact]
    public void StatPopupShowsEachGradesStatsSortedMasteryAndOpensTheWikiOnlyPastItsChecks()
    {
        Engine.Reset();
        GameServer.Reset();
        // Earlier tests leave entries in this static popup record, and the asserts below compare
        // the whole list.
        PopUpControl.inst.opened.Clear();
        CharacterStatView view = Program.BuildCharacterStat(Host.Node(null, "UI Root"));
        Engine.Step();
        BigPopupControl.inst.ShowBigPopup<CharacterStatView>();
        view.SetCharacterData(GameDB.character.Find(2), CharacterGrade.THREE_STAR);
        // Reads a UILabel's text by its child path under the view, for example "Stat/LowValues".
        string Label(string path) => view.transform.Find(path).GetComponent<UILabel>().text;
        // Each row of the stat column is joined by three newlines, so four stats for character 2
        // at three stars read 30, 18, 460 and 300.
        Assert.Equal("30\n\n\n18\n\n\n460\n\n\n300", Label("Stat/LowValues"));
        // After the tab tap the five-star figures are read from the HighValues column.
        Program.Tap(view.gameObject, "Tabs/FIVE_STAR");
        Assert.Equal("50\n\n\n32\n\n\n730\n\n\n480", Label("Stat/HighValues"));
        // Only the first three mastery rows are compared, and their order is part of the check:
        // "BLADE 3 +1" comes before "STAB 2" and "PUNCH 1".
        Assert.Equal(new[] { "BLADE 3 +1", "STAB 2", "PUNCH 1" }, view.GetComponentsInChildren<MasteryItem>().Take(3).Select(m => m.transform.Find("Label").GetComponent<UILabel>().text));
        Assert.StartsWith("Mira", Label("Desc/Label"));

        // The first tap runs under Japanese and the second while a match is waiting. Each is
        // refused with its own popup, recorded in that order, and neither sets LastOpenedURL.
        LocalizationDB.language = SupportLanguage.Japanese;
        Program.Tap(view.gameObject, "Desc/WikiButton");
        LocalizationDB.language = SupportLanguage.Korean;
        Lobby_WaitingMatch.inst.isWaiting = true;
        Program.Tap(view.gameObject, "Desc/WikiButton");
        // Resets the waiting flag, because the third tap must pass every check.
        Lobby_WaitingMatch.inst.isWaiting = false;
        Assert.Equal(new[] { "준비중입니다", "매칭 대기 중에는 이용할 수 없습니다." }, PopUpControl.inst.opened.Select(p => p.text));
        Assert.Null(Application.LastOpenedURL);
        // With Korean and no waiting match, the tap opens the wiki page whose path ends in the
        // character number 2.
        Program.Tap(view.gameObject, "Desc/WikiButton");
        Assert.Equal("https://example.org/wiki/character/2", Application.LastOpenedURL);
        // A host-owned button calls SetCharacterData with character 5 at five stars, which shows
        // that a later call replaces the data already on screen.
        Host.Node(view.gameObject, "HostButton").AddComponent<UIButton>().onClick.Add(new EventDelegate(() => view.SetCharacterData(GameDB.character.Find(5), CharacterGrade.FIVE_STAR)));
        Program.Tap(view.gameObject, "HostButton");
        Assert.Equal("41\n\n\n24\n\n\n640\n\n\n410", Label("Stat/LowValues"));
    }

    [Fact]
    public void StatPopupRefusesAnEmptyAddressClearsOnAnUnknownGradeAndIgnoresTabsAfterClosing()
    {
        Engine.Reset();
        GameServer.Reset();
        PopUpControl.inst.opened.Clear();
        CharacterStatView view = Program.BuildCharacterStat(Host.Node(null, "UI Root"));
        Engine.Step();
        BigPopupControl.inst.ShowBigPopup<CharacterStatView>();
        // Character 5 is the case with no usable wiki address, so the tap below must show the
        // "URL이 존재하지 않거나" popup and leave LastOpenedURL null.
        view.SetCharacterData(GameDB.character.Find(5), CharacterGrade.ONE_STAR);
        UILabel low = view.transform.Find("Stat/LowValues").GetComponent<UILabel>();
        Program.Tap(view.gameObject, "Desc/WikiButton");
        Assert.Null(Application.LastOpenedURL);
        Assert.StartsWith("URL이 존재하지 않거나", PopUpControl.inst.opened.Single().text);

        // A ButtonProperty on a bare GameObject carries no known grade, and the expected result is
        // an emptied LowValues label.
        view.OnGradeChange(new GameObject().AddComponent<ButtonProperty>());
        Assert.Equal("", low.text);
        // This tap happens while the popup is open, so LowValues takes character 5's two-star
        // figures, which are the ones the final assert expects.
        Program.Tap(view.gameObject, "Tabs/TWO_STAR");
        BigPopupControl.inst.OnClickClose();
        Engine.Run(0.5f);
        // After the close has run for 0.5 s, this FIVE_STAR change is ignored. LowValues keeps the
        // two-star figures rather than the 41/24/640/410 that character 5 showed at five stars in
        // the first test.
        view.OnGradeChange(view.transform.Find("Tabs/FIVE_STAR").GetComponent<ButtonProperty>());
        Assert.Equal("29\n\n\n15\n\n\n460\n\n\n290", low.text);
    }

    [Fact]
    public void RosterSortsFiltersByWeaponAndACardOpensThatCharactersDetailWithItsVoice()
    {
        Engine.Reset();
        GameServer.Reset();
        // Resets FMOD so the voice assert sees only sounds started by this test.
        FMODUnity.RuntimeManager.Reset();
        GameDB.product.RemoveAll(p => p.productId == "CHARACTER_1_GOLD");
        CharacterContainerView container = Program.BuildRoster(Host.Node(null, "UI Root"));
        Engine.Step();
        // WeaponType.NONE opens the roster unfiltered, and the 0.5 s run lets the container's open
        // transition finish.
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Character, (int)WeaponType.NONE);
        Engine.Run(0.5f);
        // Card names in display order, taken from each card's bottom second label.
        string[] Names() => container.GetComponentsInChildren<Lobby250Item>().Select(c => c.bottom.secondLabel.text).ToArray();
        Assert.Equal(new[] { "Kaito", "Dorian", "Mira", "Sela", "Brann" }, Names());
        // The fourth card in sorted order, Sela, carries the "30%" tag.
        Assert.Equal("30%", container.GetComponentsInChildren<Lobby250Item>()[3].top.tag_label.text);
        GameDB.Load();
        // The BLADE filter leaves one card, so index 0 below is Mira.
        Program.Tap(container.gameObject, "Tab/BLADE");
        Assert.Equal(new[] { "Mira" }, Names());

        // The click hides both the main menu and the roster, opens the detail, and starts the
        // select voice event for character 2.
        container.GetComponentsInChildren<Lobby250Item>()[0].uiButton.OnClick();
        Engine.Run(0.5f);
        Assert.False(Lobby_MainMenu.inst.IsOpened());
        Assert.False(container.gameObject.activeSelf);
        Assert.True(LobbyCharacterDetail.inst.IsOpened());
        Assert.Equal("Mira", LobbyCharacterDetail.inst.nameLabel.text);
        Assert.Contains(FMODUnity.RuntimeManager.Playing, s => s.path == "event:/VOICE/Character_2/SELECT");
    }

    [Fact]
    public void PromotionSuccessAndFailShowTheirResultAndClosingUpdatesTheLobbyAndDetail()
    {
        Engine.Reset();
        GameServer.Reset();
        LobbyPromotionAni ani = Program.BuildPromotion(Host.Node(null, "UI Root"));
        Engine.Step();
        // Sets a known entered character so the close can be checked to replace it with the
        // promoted record.
        Lobby.inst.lobby.UpdateEnterCharacter(GameServer.characters[0]);
        UILabel Label(string path) => ani.transform.Find("Panel/" + path).GetComponent<UILabel>();
        Character promoted = new Character { characterNum = 1, characterClass = 1, characterGrade = CharacterGrade.FOUR_STAR, activeCharacterSkinType = 101 };
        // Success branch, going from three stars to four; after 4 s the grade row shows one sprite
        // per star, so four.
        ani.SetAni(true, promoted, CharacterGrade.FOUR_STAR, CharacterGrade.THREE_STAR);
        Engine.Run(4f);
        Assert.True(Label("Result").gameObject.activeSelf);
        Assert.Equal("승급에 성공했습니다!", Label("Result").text);
        Assert.Equal(4, ani.transform.Find("Panel/Subject/SubjectFame/Grade").GetComponentsInChildren<UISprite>().Length);
        // At 11 s in total the animation has closed itself without a tap and handed the promoted
        // record to the lobby and the detail.
        Engine.Run(7f);
        Assert.False(ani.IsOpened());
        Assert.False(ani.IsDoingAction);
        Assert.Same(promoted, Lobby.inst.lobby.EnterCharacter);
        Assert.Equal("Dorian", LobbyCharacterDetail.inst.nameLabel.text);

        // Fail branch: after 3 s both result labels are filled, and only the confirm tap closes
        // it, leaving the detail on class 2.
        ani.SetAni(false, GameServer.characters[1], CharacterGrade.THREE_STAR, CharacterGrade.TWO_STAR);
        Engine.Run(3f);
        Assert.Equal("승급에 실패했습니다.", Label("Result").text);
        Assert.Equal("(친밀도 상승)", Label("ResultFail").text);
        Program.Tap(ani.gameObject, "Panel/ConfirmButton");
        Engine.Run(0.5f);
        Assert.False(ani.IsOpened());
        Assert.False(ani.IsDoingAction);
        Assert.Equal(2, LobbyCharacterDetail.inst.selectedCharacterClass);
    }
}

/*
 * Covers the FMOD-backed SoundFx player and several small lobby widgets. Playing renders each
 * running instance as path@startPosition, so order, start offsets and stops are compared in one
 * array. The sound tests reset RuntimeManager so Started and Playing hold only their own
 * instances. The widget tests build item tiles, an item group, a record button, a room character,
 * a skin-name tween and a potential tooltip, then check what each shows and how it answers clicks.
 */
using System.Linq;
using BlackSurvival.Model;
using FMODUnity;
using UnityEngine;
using Xunit;

public class SoundTileWidgetTests
{
    static string[] Playing()
    {
        return RuntimeManager.Playing.Select(s => s.path + "@" + s.startPosition).ToArray();
    }

    [Fact]
    public void SoundSwitchesAmbienceTimesEffectsKeepsLoopsAndQueuesTheSiren()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        SoundFx fx = SoundManager.Instance.GetFx();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        // Asking for the BGM already playing starts nothing new, so Started holds one instance.
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        Assert.Single(RuntimeManager.Started);
        // Another BGM type replaces the lobby track, and after a stop the same type restarts from
        // position 0.
        fx.PlaySoundBGM(SoundBGMType.F8);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0" }, Playing());
        fx.StopSoundBGM();
        Assert.Empty(Playing());
        fx.PlaySoundBGM(SoundBGMType.F8);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0" }, Playing());

        // With SetVolumeFX(0.5) the stamp instance ends up at volume 0.35, so the setting is not
        // passed through unchanged.
        fx.SetVolumeFX(0.5f);
        fx.PlaySoundFX(SoundFXType.WAITROOM_STAMP);
        fx.PlaySoundLoop(SoundFXType.INTRO_TEXT);
        fx.PlaySoundHeartBeat();
        fx.PlayItemEquip(Item.RADAR);
        // The heartbeat and the radar equip sound reuse shared events and start at their own
        // offsets, 12000 and 41000.
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0", "event:/SFX/Ready@0", "event:/SFX/Intro@0", "event:/SFX/EffectStatus@12000", "event:/SFX/Item@41000" }, Playing());
        Assert.Equal(0.35f, RuntimeManager.Playing[1].volume, 3);
        // By 3.05 s the one-shot stamp has ended. StopSoundFX then ends the item sound but keeps
        // the loop and the heartbeat.
        Engine.Run(3.05f);
        Assert.DoesNotContain("event:/SFX/Ready@0", Playing());
        fx.StopSoundFX();
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0", "event:/SFX/Intro@0", "event:/SFX/EffectStatus@12000" }, Playing());
        fx.StopSoundLoop(SoundFXType.INTRO_TEXT);
        fx.StopSoundHeartBeat();

        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(2, SoundTotalSituation.SELECT);
        fx.PlaySoundFX(SoundFXType.EFFECT_SIREN);
        // After the voice call and the siren, only the ambience and the siren event at offset
        // 11000 are playing, and the siren is not tracked in playingFx.
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0", "event:/SFX/EffectEvent@11000" }, Playing());
        Assert.Empty(fx.playingFx);
        // 5.05 s later the siren has ended on its own.
        Engine.Run(5.05f);
        Assert.Equal(new[] { "event:/AMB/AMB_SEA@0" }, Playing());
    }

    [Fact]
    public void SoundStaysSilentUntilInitGivesALoader()
    {
        Engine.Reset();
        GameServer.Reset();
        RuntimeManager.Reset();
        RuntimeManager.LoadBank("Master");
        SoundFx fx = new GameObject("Sound").AddComponent<SoundFx>();
        // Before Init gives a loader, BGM, FX and loop requests start nothing, even with the
        // Master bank loaded.
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        fx.PlaySoundFX(SoundFXType.UI_BTN);
        fx.PlaySoundLoop(SoundFXType.INTRO_TEXT);
        Assert.Empty(RuntimeManager.Started);

        fx.Init(null, new SoundLoader("Master"), 1f, 1f);
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        fx.PlaySoundFX(SoundFXType.UI_BTN);
        Assert.Equal(new[] { "event:/AMB/Lobby@0", "event:/SFX/UI@0" }, Playing());
    }

    [Fact]
    public void ItemTilesShowItemsGrayMissingOnesAndPassClicksToTheItemView()
    {
        Engine.Reset();
        GameServer.Reset();
        LobbyItemView view = Program.BuildItemView(Host.Node(null, "UI Root"));
        Engine.Step();
        BigPopupControl.inst.ShowBigPopup<LobbyItemView>();
        Engine.Run(0.5f);
        HighRankInfo high = view.GetComponentInChildren<HighRankInfo>();
        ItemSetObj[] tree = view.GetComponentsInChildren<ItemSetObj>();
        ItemData[] items = Program.ItemDatas();
        high.SetupInfo(items[0]);
        tree[0].SetupInfo(items[1]);
        tree[1].SetupInfo(items[2]);
        tree[1].SetGray(true);
        // The name is wrapped in the ffb400 colour code, and points are shown with a thousands
        // separator.
        Assert.Equal("[ffb400]하트의 여왕[-]", high.transform.Find("Label_Name").GetComponent<UILabel>().text);
        Assert.Equal("1,250", high.transform.Find("Label_Point").GetComponent<UILabel>().text);
        Assert.Equal("Item_SILENCER", tree[0].transform.Find("Tx_Icon").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("5개", tree[1].transform.Find("Spr_MakeCount/Label_MakeCount").GetComponent<UILabel>().text);
        // Gray mode prefixes the name with 808080 and gives the point label the quarter colour;
        // turning gray off restores the icon to the full colour.
        Assert.Equal("[808080]못", tree[1].transform.Find("Label_Name").GetComponent<UILabel>().text);
        Assert.Equal(GlobalConfig.color_Quater, tree[1].transform.Find("Label_Point").GetComponent<UILabel>().color);
        tree[1].SetGray(false);
        Assert.Equal(GlobalConfig.color_Full, tree[1].transform.Find("Tx_Icon").GetComponent<UITexture>().color);

        // Clicking the high-rank tile selects items[0]. Clicking tree item 1 and its more button
        // records tree "Tree", index 1 and low index 1, while the selection stays on items[0].
        Program.Click(view.gameObject, "HighRankItem");
        Program.Click(view.gameObject, "Tree/Item_1");
        Program.Click(view.gameObject, "Tree/Item_1/Btn_More");
        Assert.Same(items[0], view.selectedItem);
        Assert.Equal(("Tree", 1, 1), (view.treeItem, view.treeIndex, view.lowItemIndex));
    }

    [Fact]
    public void SmallWidgetsShowTheirDataAndAnswerClicks()
    {
        Engine.Reset();
        GameServer.Reset();
        GameObject root = Host.Node(null, "UI Root");
        LobbyItemGroup group = Program.BuildItemGroup(root);
        // Items sit 210 apart starting at x 110, and the group reports a size of 640 by 280.
        Assert.Equal(new[] { 110f, 320f, 530f }, group.GetItems().Select(i => i.transform.localPosition.x).ToArray());
        Assert.Equal(new Vector2(640, 280), group.GetSize());

        LobbyRecordButton record = Program.BuildRecordButton(root);
        int opened = 0;
        // The button is created disabled, so the first click does not invoke the delegate.
        record.CreateRecordButton(false, true, "첫 승리", new EventDelegate(() => opened++));
        Program.Click(root, "Record");
        Assert.Equal(0, opened);
        record.EnableButton();
        Program.Click(root, "Record");
        // After enabling, one click invokes the delegate once, and Check hides the new icon.
        record.Check();
        Assert.Equal((1, false), (opened, record.newIcon.activeSelf));

        LobbyRoomCharacter room = Program.BuildRoomCharacter(root);
        MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(res => { });
        Engine.Step();
        Lobby.inst.lobby.UpdateEnterCharacter(GameServer.characters[0]);
        room.Show(true);
        // The live entered character shows skin 101 as Live2D at full colour; marking it dead
        // halves the red channel to 0.5.
        Assert.Equal((101, true, 1f), (room.characterRenderer.skinCode, room.characterRenderer.isLive2D, room.characterRenderer.GetComponent<UITexture>().color.r));
        GameServer.characters[0].characterStatus = CharacterStatus.DEAD;
        room.Show(true);
        Assert.Equal(0.5f, room.characterRenderer.GetComponent<UITexture>().color.r);

        Lobby_SkinName_Anim anim = Program.BuildSkinName(root);
        // A label width of 200 gives tween ends of 22 and -22 and a duration of 2.2.
        anim.skinName_Label.width = 200;
        anim.Init();
        Assert.Equal((22f, -22f), (anim.from.localPosition.x, anim.to.localPosition.x));
        Assert.Equal(2.2f, anim.GetComponent<TweenTransform>().duration, 3);

        Lobby.inst.user.Update(new PlayUser { potential = new Potential { name = "강철 심장", desc = "체력 증가" } });
        GameObject tip = Host.Node(root, "Tip");
        tip.SetActive(false);
        Lobby_WaitRoom_PotentialToolTip toolTip = tip.AddComponent<Lobby_WaitRoom_PotentialToolTip>();
        toolTip.tipName = Host.Add<UILabel>(tip, "Name");
        toolTip.desc = Host.Add<UILabel>(tip, "Desc");
        // The node is activated only after both label fields are assigned, and the labels then
        // show the potential's name and description.
        tip.SetActive(true);
        Assert.Equal(("강철 심장", "체력 증가"), (toolTip.tipName.text, toolTip.desc.text));
    }
}

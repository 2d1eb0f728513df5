/*
 * Sound, item tiles and small widgets.
 */
using System;
using System.Linq;
using BlackSurvival.Model;
using FMODUnity;
using UnityEngine;

public static partial class Program
{
    /// <summary>
    /// Runs three scenes in turn: the sound player, the item view's tiles and several small lobby
    /// widgets. Each scene starts from Engine.Reset and GameServer.Reset, and the sound scene also
    /// resets RuntimeManager. Sounds() turns RuntimeManager.Playing into one line for the prints.
    /// ItemDatas and the Build methods create data, textures and named hierarchies with Host.Node
    /// and Host.Add. Handlers are wired with the Button helper from the notice scenes. Click calls
    /// a tile's UIButton.OnClick directly, so the button passes its ButtonProperty to the handler.
    /// </summary>
    public static void SoundTileWidgetScreens()
    {
        SoundPlayer();
        ItemTiles();
        SmallWidgets();
    }

    /// The lobby's sound player reached as the scripts reach it (SoundManager.Instance.GetFx()).
    public static void SoundPlayer()
    {
        Engine.Reset();
        GameServer.Reset();
        // RuntimeManager keeps the Playing and Started lists that the prints read, so it is
        // cleared together with the engine.
        RuntimeManager.Reset();
        // An empty path makes Host.Add use the Bare object itself. This SoundFx is never obtained
        // through SoundManager, and the print calls its state "before Init".
        SoundFx bare = Host.Add<SoundFx>(Host.Node(null, "Bare"), "");
        bare.PlaySoundBGM(SoundBGMType.Lobby);
        bare.PlaySoundFX(SoundFXType.UI_BTN);
        Console.WriteLine("== Sound: before Init: playing [{0}]", Sounds());

        // This is how the lobby scripts reach the player, so the calls from here on go through the
        // same instance they use.
        SoundFx fx = SoundManager.Instance.GetFx();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        Console.WriteLine("== Sound: BGM Lobby (new type): playing [{0}]", Sounds());
        FMOD.Studio.EventInstance lobby = fx.GetBgm();
        fx.PlaySoundBGM(SoundBGMType.Lobby);
        // Same handle means the second Lobby request reused the running instance; Started.Count
        // shows how many events have been started so far.
        Console.WriteLine("== Sound: BGM Lobby again: same instance {0}, starts {1}", fx.GetBgm().handle == lobby.handle, RuntimeManager.Started.Count);
        fx.PlaySoundBGM(SoundBGMType.B3);
        // After the switch to B3, isValid on the old handle shows whether the Lobby instance was
        // released.
        Console.WriteLine("== Sound: BGM B3 (switch): playing [{0}], Lobby instance valid {1}", Sounds(), lobby.isValid());
        fx.StopSoundBGM();
        // After the stop, IsPlaying_BGM and GetCurrentBgmType are printed to show the state that
        // the next call starts from.
        Console.WriteLine("== Sound: StopSoundBGM: playing [{0}], BGM valid {1}, type {2}", Sounds(), fx.IsPlaying_BGM(), fx.GetCurrentBgmType());
        fx.PlaySoundBGM(SoundBGMType.B3);
        Console.WriteLine("== Sound: BGM B3 again (same type, no instance): playing [{0}]", Sounds());

        // The volume is set before the two cues, so their printed "x" factor reflects 0.8.
        fx.SetVolumeFX(0.8f);
        fx.PlaySoundFX(SoundFXType.UI_BTN);
        fx.PlaySoundFX(SoundFXType.WAITROOM_STAMP);
        // One Step before the print, then 3 s and 2 more (5 s in total), to show cues ending and
        // playingFx shrinking.
        Engine.Step();
        Console.WriteLine("== Sound: UI_BTN and WAITROOM_STAMP: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);
        Engine.Run(3f);
        Console.WriteLine("== Sound: 3 s later: playing [{0}]", Sounds());
        Engine.Run(2f);
        Console.WriteLine("== Sound: 5 s later: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);

        // INTRO_TEXT and UI_BTN loop, together with the heartbeat, a one-shot cue and an item
        // equip sound, so the two stops below can be told apart.
        fx.PlaySoundLoop(SoundFXType.INTRO_TEXT);
        fx.PlaySoundLoop(SoundFXType.UI_BTN);
        fx.PlaySoundHeartBeat();
        fx.PlaySoundFX(SoundFXType.WAITROOM_READY);
        fx.PlayItemEquip(Item.SILENCER);
        Engine.Run(1f);
        Console.WriteLine("== Sound: loop, heartbeat, ready cue, silencer: playing [{0}]", Sounds());
        // StopSoundFX comes first; the loop and the heartbeat are then stopped by their own calls,
        // and each print shows what remains.
        fx.StopSoundFX();
        Console.WriteLine("== Sound: StopSoundFX: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);
        fx.StopSoundLoop(SoundFXType.INTRO_TEXT);
        fx.StopSoundHeartBeat();
        Console.WriteLine("== Sound: loop and heartbeat stopped: playing [{0}]", Sounds());

        // Voice for character 3 in the SELECT situation goes through the voice player, not fx.
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(3, SoundTotalSituation.SELECT);
        Engine.Step();
        Console.WriteLine("== Sound: character voice: playing [{0}]", Sounds());
        fx.PlaySoundFX(SoundFXType.EFFECT_SIREN);
        Console.WriteLine("== Sound: siren: playing [{0}], tracked {1}", Sounds(), fx.playingFx.Count);
        // 5.5 s after the siren starts, to show whether it is still playing.
        Engine.Run(5.5f);
        Console.WriteLine("== Sound: 5 s later: playing [{0}]", Sounds());
    }

    /// What sounds now: event path @ timeline seconds x volume.
    public static string Sounds()
    {
        // timelinePosition is in milliseconds and is shown in seconds to one decimal, the volume
        // to two. For example 2345 ms at volume 0.8 gives "@2.3s x0.8". With nothing playing, the
        // result is an empty string.
        return string.Join(", ", RuntimeManager.Playing.Select(s => string.Format("{0} @{1:0.#}s x{2:0.##}", s.path, s.timelinePosition / 1000f, s.volume)));
    }

    /// The item view's tiles: one high-rank item and its material tree, grayed where not held.
    public static void ItemTiles()
    {
        Engine.Reset();
        GameServer.Reset();
        // BuildItemView leaves the item view inactive, and ShowBigPopup is what opens it.
        LobbyItemView view = BuildItemView(Host.Node(null, "UI Root"));
        Engine.Step();
        BigPopupControl.inst.ShowBigPopup<LobbyItemView>();
        Engine.Run(0.5f);
        HighRankInfo high = view.GetComponentInChildren<HighRankInfo>();
        ItemSetObj[] tree = view.GetComponentsInChildren<ItemSetObj>();
        ItemData[] items = ItemDatas();
        high.SetupName(1);
        // items[0] goes to the high-rank tile and the tiles get items[i + 1], so there can be at
        // most two tiles; BuildItemView makes exactly two.
        high.SetupInfo(items[0]);
        for (int i = 0; i < tree.Length; i++)
        {
            tree[i].SetupInfo(items[i + 1]);
            // Materials the player does not hold yet are shown gray.
            tree[i].SetGray(i == 1);
        }
        // Not to be made while a material is missing.
        high.SetGray(true);
        Host.Show("Item tiles: filled", view.gameObject);
        // The format puts the high-rank icon at {2} so it prints first. Each value is the red
        // channel, so gray and normal tiles differ there.
        Console.WriteLine("== Item tiles: colours: high-rank icon {2}, icons {0}, points {1}",
            string.Join(" ", tree.Select(t => t.transform.Find("Tx_Icon").GetComponent<UITexture>().color.r)),
            string.Join(" ", tree.Select(t => t.transform.Find("Label_Point").GetComponent<UILabel>().color.r)),
            high.transform.Find("Tx_Icon").GetComponent<UITexture>().color.r);

        // The tile's own OnClick takes the button's property, so the click goes through the UIButton.
        Click(view.gameObject, "HighRankItem_1");
        // The high-rank button has no option and goes to OnClickHighRankItem.
        Console.WriteLine("== Item tiles: high-rank click: view selected {0}", view.selectedItem.code);
        // Item_1's ButtonProperty has optionText "Tree" and optionNumber 1, which the view's
        // treeItem and treeIndex are expected to reflect.
        Click(view.gameObject, "Tree/Item_1");
        Console.WriteLine("== Item tiles: tile click: view tree {0} #{1}", view.treeItem, view.treeIndex);
        // The More button of Item_0 carries optionNumber 0, printed as lowItemIndex.
        Click(view.gameObject, "Tree/Item_0/Btn_More");
        Console.WriteLine("== Item tiles: more click: view low item #{0}", view.lowItemIndex);
        // Tile 1 is set back to held, and the high-rank tile is cleared; the print checks the
        // name, the icon tint and that the icon texture is gone.
        tree[1].SetGray(false);
        high.ClearItem();
        Console.WriteLine("== Item tiles: held again: name \"{0}\", icon {1}; high-rank cleared: icon {2}",
            tree[1].transform.Find("Label_Name").GetComponent<UILabel>().text, tree[1].transform.Find("Tx_Icon").GetComponent<UITexture>().color.r,
            high.transform.Find("Tx_Icon").GetComponent<UITexture>().mainTexture == null);
    }

    public static ItemData[] ItemDatas()
    {
        // Order matters: ItemTiles gives the first entry to the high-rank tile and the next two to
        // the material tiles.
        ItemData[] items =
        {
            new ItemData { code = Item.QUEEN_OF_HEART, name = "하트의 여왕", grade = ItemGrade.LEGEND, completePoint = 1250 },
            new ItemData { code = Item.SILENCER, name = "소음기", grade = ItemGrade.RARE, completePoint = 300, initialBundleQty = 1 },
            new ItemData { code = Item.NAIL, name = "못", grade = ItemGrade.COMMON, completePoint = 20, initialBundleQty = 5 },
        };
        foreach (ItemData item in items)
            Resources.Register("Textures/Item/" + item.code, new Texture2D(64, 64) { name = "Item_" + item.code });
        return items;
    }

    /// The big popup holding the item view with its high-rank tile and two material tiles, each a button.
    public static LobbyItemView BuildItemView(GameObject root)
    {
        Host.Add<UIPanel>(root, "BigPopup");
        // BigPopupControl is given its close button, a child of the same BigPopup object.
        Host.Add<BigPopupControl>(root, "BigPopup").closeButton = Host.Node(root, "BigPopup/Close");
        GameObject go = Host.Node(root, "BigPopup/ItemView");
        // The view starts inactive until ShowBigPopup opens it.
        go.SetActive(false);
        LobbyItemView view = go.AddComponent<LobbyItemView>();
        GameObject high = Host.Node(go, "HighRankItem");
        ItemTile(high);
        Button(high.AddComponent<HighRankInfo>(), "OnClickHighRankItem", high, null);
        // Builds tiles Item_0 and Item_1, each with its own ItemSetObj.
        for (int i = 0; i < 2; i++)
        {
            GameObject tile = Host.Node(go, "Tree/Item_" + i);
            ItemTile(tile);
            Host.Add<UISprite>(tile, "Spr_BG").spriteName = "ItemSlot";
            Host.Add<UILabel>(tile, "Spr_MakeCount/Label_MakeCount");
            ItemSetObj set = tile.AddComponent<ItemSetObj>();
            Button(set, "OnClick", tile, "Tree");
            // Button has just added the ButtonProperty to this tile, so GetComponent returns it
            // and the tile's index is written there.
            tile.GetComponent<ButtonProperty>().optionNumber = i;
            Button(set, "OnClickMore", Host.Node(tile, "Btn_More"), "More");
            // The first Host.Node call created Btn_More, and this one finds the same object to set
            // its index.
            Host.Node(tile, "Btn_More").GetComponent<ButtonProperty>().optionNumber = i;
        }
        return view;
    }

    public static void Click(GameObject root, string path)
    {
        // Calls UIButton.OnClick directly rather than sending a message, so only the button runs
        // and it passes its property to the handler; the Find throws on a wrong path.
        root.transform.Find(path).GetComponent<UIButton>().OnClick();
    }

    private static void ItemTile(GameObject tile)
    {
        // Every tile icon gets a material with this shader; the prints read the texture's color.
        Host.Add<UITexture>(tile, "Tx_Icon").material = new Material(Shader.Find("Unlit/Transparent Colored"));
        Host.Add<UILabel>(tile, "Label_Name");
        Host.Add<UILabel>(tile, "Label_Point");
    }

    /// The small lobby widgets, each given its data as the lobby gives it, and clicked.
    public static void SmallWidgets()
    {
        Engine.Reset();
        GameServer.Reset();
        GameObject root = Host.Node(null, "UI Root");
        // The potential's name and description are set on the user here so the tooltip built
        // further down has text to show.
        Lobby.inst.user.Update(new PlayUser { userNum = GameServer.user.userNum, nickname = GameServer.user.nickname,
            potential = new Potential { name = "강철 심장", desc = "체력이 10% 증가합니다." } });
        LobbyItemGroup group = BuildItemGroup(root);
        // Card_0 already exists and itemCount asks for 3, so the print shows how many cards the
        // group holds, their x positions and the group size.
        Console.WriteLine("== Widgets: item group: {0} cards at x {1}, size {2}", group.Count,
            string.Join(" ", group.GetItems().Select(i => i.transform.localPosition.x)), group.GetSize());
        // Card 1 is switched on and then the whole group is disabled; the count shows how many
        // cards remain active afterwards.
        group.GetItems()[1].gameObject.SetActive(true);
        group.gameObject.SetActive(false);
        Console.WriteLine("== Widgets: item group disabled: cards shown {0}", group.GetItems().Count(i => i.gameObject.activeSelf));

        LobbyRecordButton record = BuildRecordButton(root);
        int opened = 0;
        // The delegate counts clicks, so "opened" tells whether a click reached it. The print
        // labels this button as incomplete and new.
        record.CreateRecordButton(false, true, "첫 승리", new EventDelegate(() => opened++));
        Click(root, "Record");
        Host.Show("Widgets: record (incomplete, new)", record.gameObject);
        Console.WriteLine("== Widgets: record: size {0}x{1}, click while incomplete opened {2}", record.widget.width, record.widget.height, opened);
        record.EnableButton();
        Click(root, "Record");
        // Enabled, clicked, then Check; the print shows the click count and whether the new mark
        // is still active.
        record.Check();
        Console.WriteLine("== Widgets: record enabled: click opened {0}, new mark {1}", opened, record.newIcon.activeSelf);
        record.DisableButton();
        Console.WriteLine("== Widgets: record disabled: active {0}, label \"{1}\"", record.gameObject.activeSelf, record.label.text);

        LobbyRoomCharacter room = BuildRoomCharacter(root);
        // An empty callback is passed, and one Step follows before a character enters.
        MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(res => { });
        Engine.Step();
        Lobby.inst.lobby.UpdateEnterCharacter(GameServer.characters[0]);
        room.Show(true);
        Console.WriteLine("== Widgets: room character: skin {0}, Live2D {1}, tint {2}, shown {3}", room.characterRenderer.skinCode,
            room.characterRenderer.isLive2D, room.characterRenderer.GetComponent<UITexture>().color.r, room.widget.gameObject.activeSelf);
        // GameServer.characters needs at least two entries. The second is marked DEAD, and
        // Show(false) then Show(true) redisplays the renderer with that character.
        GameServer.characters[1].characterStatus = CharacterStatus.DEAD;
        Lobby.inst.lobby.UpdateEnterCharacter(GameServer.characters[1]);
        room.Show(false);
        room.Show(true);
        Console.WriteLine("== Widgets: room character (dead): skin {0}, Live2D {1}, tint {2}, shown {3}", room.characterRenderer.skinCode,
            room.characterRenderer.isLive2D, room.characterRenderer.GetComponent<UITexture>().color.r, room.widget.gameObject.activeSelf);

        Lobby_SkinName_Anim anim = BuildSkinName(root);
        anim.skinName_Label.text = "한여름 밤의 바닷가 수영복";
        // A width of 200 is set before Init; the print reports the from and to points, the tween
        // duration and x after 0.55 s.
        anim.skinName_Label.width = 200;
        anim.Init();
        Engine.Run(0.55f);
        Console.WriteLine("== Widgets: skin name: from {0} to {1}, {2:0.#}s, x after 0.55 s {3:0.#}", anim.from.localPosition.x, anim.to.localPosition.x,
            anim.GetComponent<TweenTransform>().duration, anim.transform.localPosition.x);
        // Re-initialised through the observer path, and the from point and duration are printed
        // again for comparison.
        anim.Init_Observer();
        Console.WriteLine("== Widgets: skin name (observer): from {0}, {1:0.#}s", anim.from.localPosition.x, anim.GetComponent<TweenTransform>().duration);

        GameObject tip = Host.Node(root, "PotentialToolTip");
        // The tooltip object is inactive until both labels are assigned, then switched on and
        // shown.
        tip.SetActive(false);
        Lobby_WaitRoom_PotentialToolTip toolTip = tip.AddComponent<Lobby_WaitRoom_PotentialToolTip>();
        toolTip.tipName = Host.Add<UILabel>(tip, "Label_Name");
        toolTip.desc = Host.Add<UILabel>(tip, "Label_Desc");
        tip.SetActive(true);
        Host.Show("Widgets: potential tooltip", tip);

        // LobbyTopInfo is created with new, not added as a component.
        LobbyTopInfo top = new LobbyTopInfo();
        top.set("시즌 1 랭킹", true);
        Console.WriteLine("== Widgets: top info \"{0}\" tag {1}", top.String_top, top.Use_tag);
    }

    /// A row of three cards: one already in the hierarchy, the rest from the card prefab.
    public static LobbyItemGroup BuildItemGroup(GameObject root)
    {
        GameObject card = GameObject.CreateAsset("LobbyItemCard");
        card.AddComponent<UISprite>().SetDimensions(200, 280);
        card.AddComponent<LobbyItem>();
        // The card prefab is registered under the resource path that the group's missing cards can
        // be loaded from.
        Resources.Register("PoolPrefab/LobbyPrefab/LobbyItemCard", card);
        GameObject go = Host.Node(root, "ItemGroup");
        go.SetActive(false);
        Host.Add<UISprite>(go, "Card_0").SetDimensions(200, 280);
        Host.Add<LobbyItem>(go, "Card_0");
        LobbyItemGroup group = go.AddComponent<LobbyItemGroup>();
        // itemCount is set while the group is inactive, and the group is activated after it.
        group.itemCount = 3;
        go.SetActive(true);
        return group;
    }

    public static LobbyRecordButton BuildRecordButton(GameObject root)
    {
        GameObject go = Host.Node(root, "Record");
        LobbyRecordButton record = go.AddComponent<LobbyRecordButton>();
        // An empty path puts the sprite on the Record object itself.
        record.widget = Host.Add<UISprite>(go, "");
        record.widget.GetComponent<UISprite>().spriteName = "RecordButton";
        record.label = Host.Add<UILabel>(go, "Label");
        record.newIcon = Host.Add<UISprite>(go, "New").gameObject;
        record.newIcon.GetComponent<UISprite>().spriteName = "Icon_New";
        // The record's button component sits on the same object that Click looks up as "Record".
        record.button = go.AddComponent<ArchTweenButton>();
        return record;
    }

    public static LobbyRoomCharacter BuildRoomCharacter(GameObject root)
    {
        Host.Add<Lobby_Product_Manager>(root, "ProductManager");
        GameObject go = Host.Node(root, "RoomCharacter");
        LobbyRoomCharacter room = go.AddComponent<LobbyRoomCharacter>();
        // room.widget is the Panel's UIPanel, hidden at the end of this method, and the prints use
        // its active state as "shown".
        room.widget = Host.Add<UIPanel>(go, "Panel");
        // The UITexture goes on the Character object before SkinRenderer; the tint printed in
        // SmallWidgets is this texture's color.
        Host.Add<UITexture>(go, "Panel/Character");
        room.characterRenderer = Host.Add<SkinRenderer>(go, "Panel/Character");
        room.widget.gameObject.SetActive(false);
        return room;
    }

    /// The sliding skin name: a ping-pong transform tween between the from and to points.
    public static Lobby_SkinName_Anim BuildSkinName(GameObject root)
    {
        GameObject slot = Host.Node(root, "SkinName");
        // Slide is the moving object, while From and To are its siblings under the slot and mark
        // the tween's ends.
        GameObject go = Host.Node(slot, "Slide");
        Lobby_SkinName_Anim anim = go.AddComponent<Lobby_SkinName_Anim>();
        anim.skinName_Label = Host.Add<UILabel>(go, "Label");
        anim.from = Host.Node(slot, "From").transform;
        anim.to = Host.Node(slot, "To").transform;
        TweenTransform tween = go.AddComponent<TweenTransform>();
        // PingPong makes the tween run from→to→from repeatedly between the two marker transforms.
        tween.style = UITweener.Style.PingPong;
        tween.from = anim.from;
        tween.to = anim.to;
        return anim;
    }
}

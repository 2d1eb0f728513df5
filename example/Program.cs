/*
 * The example start: does the host's part (builds the lobby's objects, adds the real components,
 * runs frames) and opens the lobby's panels in turn, printing what each shows.
 */
using System;
using UnityEngine;

public static partial class Program
{
    public static void Main()
    {
        Engine.Reset();
        GameServer.Reset();
        PanelFramework();
        BearPointDraw();
        CharacterScreens();
        CollectionEventQuestScreens();
        NoticeCreditsBonusScreens();
        SoundTileWidgetScreens();
    }

    /// Panels register, open and close with the alpha fade; a static panel stays.
    public static void PanelFramework()
    {
        GameObject root = Host.Node(null, "UI Root");
        Host.Add<UIPanel>(root, "MainMenu");
        Lobby_MainMenu menu = Host.Add<Lobby_MainMenu>(root, "MainMenu");
        Host.Add<UIPanel>(root, "WaitingMatch");
        Host.Add<Lobby_WaitingMatch>(root, "WaitingMatch");
        Engine.Step();

        LobbyPanelManager.inst.openPanel(menu);
        Engine.Run(0.5f);
        Console.WriteLine("== Panels: main menu opened: {0}, alpha {1}, popup open: {2}",
            menu.IsOpened(), menu.GetComponent<UIPanel>().alpha, LobbyPanelManager.inst.IsOpenedPopupPanel());
        LobbyPanelManager.inst.closeAllPopupPanel();
        Engine.Run(0.5f);
        Console.WriteLine("== Panels: after closeAllPopupPanel: opened {0}, active {1}, waiting match opened: {2}",
            menu.IsOpened(), menu.gameObject.activeSelf, Lobby_WaitingMatch.inst.IsOpened());
    }
}

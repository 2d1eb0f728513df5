/*
 * Checks that LobbyPanelManager fades a popup panel in on openPanel and hides it on
 * closeAllPopupPanel.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PanelTests
{
    [Fact]
    public void PopupPanelOpensWithFadeAndCloseAllPopupPanelHidesIt()
    {
        Engine.Reset();
        GameObject root = Host.Node(null, "UI Root");
        Host.Add<UIPanel>(root, "MainMenu");
        Lobby_MainMenu menu = Host.Add<Lobby_MainMenu>(root, "MainMenu");
        Engine.Step();

        LobbyPanelManager.inst.openPanel(menu);
        Engine.Run(0.5f);
        Assert.Equal(1f, menu.GetComponent<UIPanel>().alpha);
        Assert.True(LobbyPanelManager.inst.IsOpenedPopupPanel());

        LobbyPanelManager.inst.closeAllPopupPanel();
        Engine.Run(0.5f);
        Assert.False(menu.gameObject.activeSelf);
        Assert.False(LobbyPanelManager.inst.IsOpenedPopupPanel());
    }
}

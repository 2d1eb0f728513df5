/*
 * Keeps the list of registered lobby panels and opens or closes them by reference or by kind.
 * Panels add themselves when they wake and remove themselves on destroy. Static panels are the
 * lobby screens, and closable non-static ones are popups. Every action here goes through a panel's
 * own open and close, which return early when the panel is already in that state.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/* 기능:
 *       로비 Staitc Panel 및 Popup Panel들을 List에 관리한다.
 * 사용처:
 *		LobbyMain씬에 PanelManager오브젝트에 붙어있다.
 *      Lobby_Panel_Object.cs 스크립트의 Awake, OnDestroy 함수에서 add, remove 한다.
 *      Popup_Back_Event.cs 에서 BOOL 값에 이용한다.
 */

public class LobbyPanelManager : Singleton<LobbyPanelManager>
{
    public List<Lobby_Panel_Interface> panelList;

    public LobbyPanelManager()
    {
        panelList = new List<Lobby_Panel_Interface>();
    }

    public void addPanel(Lobby_Panel_Interface panel)
    {
        // A panel already in the list is logged and not added again, so each panel appears at most
        // once.
        if (panelList.Contains(panel))
        {
            ArchLogger.DebugHighlight("[Lobby_Panel] already exist panel = {0}", panel.Name());
            return;
        }

        panelList.Add(panel);
    }

    public void removePanel(Lobby_Panel_Interface panel)
    {
        panelList.Remove(panel);
    }

    public List<Lobby_Panel_Interface> getPanels()
    {
        return panelList;
    }

    public void findPanel(Predicate<Lobby_Panel_Interface> predicate, Action<Lobby_Panel_Interface> callback)
    {
        // Only the first match is passed to the callback; nothing runs when no panel matches or
        // the callback is null.
        var inst = panelList.Find(predicate);
        if (inst != null && callback != null)
            callback(inst); 
    }

    public void returnLobby()
    {
        // Popups are closed before the static panels are reopened.
        closeAllPopupPanel();
        openAllStaticPanel();
    }

    public void openPanel(Lobby_Panel_Interface targetPanel)
    {
        foreach (var panel in panelList)
        {
            // Matching is by reference, so a panel that was never registered is not opened.
            if (panel == targetPanel)
                panel.open();
        }
    }

    public void closePanel(Lobby_Panel_Interface targetPanel)
    {
        foreach (var panel in panelList)
        {
            if (panel == targetPanel)
                panel.close();
        }
    }

    public void closeAll()
    {
        foreach (var panel in panelList)
        {
            panel.close();
        }
    }

    public void closeAll(Lobby_Panel_Interface excludePanel)
    {
        foreach (var panel in panelList)
        {
            if (panel == excludePanel)
                continue;

            panel.close();
        }
    }

    public void closeAllPopupPanel()
    {
        foreach (var panel in panelList)
        {
            if (panel.IsStaticPanel() == true)
                continue;

            // A non-static panel without the Closable flag is skipped here and stays open.
            if (panel.IsClosable() == true && panel.IsOpened() == true)
                panel.close();
        }
    }


    public bool IsOpenedPopupPanel()
    {
        foreach (var panel in panelList)
        {
            if (panel.IsStaticPanel() == true)
                continue;

            // Uses the same filter as closeAllPopupPanel, so true means that call would close at
            // least one panel.
            if (panel.IsClosable() == true && panel.IsOpened() == true)
                return true;
        }

        return false;
    }

    public void openAllStaticPanel()
    {
        foreach (var panel in panelList)
        {
            if (panel.IsStaticPanel() == false)
                continue;

            panel.open();
        }
    }

    public void closeAllStaticPanel()
    {
        foreach (var panel in panelList)
        {
            if (panel.IsStaticPanel() == false)
                continue;

            panel.close();
        }
    }


}

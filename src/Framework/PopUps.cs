/*
 * The lobby's popups. PopUpControl keeps the open message popups in order (warning, alert, reward,
 * roulette and attendance rewards); Close shuts the newest one and then runs its closing callback.
 * BigPopupControl is the panel that hosts the big popup views (BigPopUpView children): a view is
 * shown once its RequestData succeeds, and closing the panel closes the view. LobbyUIManager shows
 * the loading indicator, BackKeyControl holds the back key's return action and MailIcon marks new
 * mail.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class PopUpControl : Singleton<PopUpControl>
{
    public class PopUp
    {
        public string kind;
        public string title;
        public string text;
        public string desc;
        public UIAtlas atlas;
        public string spriteName;
        public EventDelegate.Callback onClose;
    }

    public readonly List<PopUp> opened = new List<PopUp>();

    private void Show(string kind, string title, string text, string desc, UIAtlas atlas, string spriteName, EventDelegate.Callback onClose)
    {
        opened.Add(new PopUp { kind = kind, title = title, text = text, desc = desc, atlas = atlas, spriteName = spriteName, onClose = onClose });
        ArchLogger.Debug("[PopUp.{0}] {1} {2} {3} {4}", kind, title, text, desc, spriteName);
    }

    public void Warning(string text)
    {
        Show("Warning", string.Empty, text, string.Empty, null, null, null);
    }

    public void Alert(string text, EventDelegate.Callback onClose)
    {
        Show("Alert", string.Empty, text, string.Empty, null, null, onClose);
    }

    public void AlertNoCallback(string text)
    {
        Alert(text, null);
    }

    public void RewardPopup(string title, string text, UIAtlas atlas, string spriteName)
    {
        Show("Reward", title, text, string.Empty, atlas, spriteName, null);
    }

    public void RoulettePopup(string text, string desc, UIAtlas atlas, string spriteName, EventDelegate.Callback onClose)
    {
        Show("Roulette", string.Empty, text, desc, atlas, spriteName, onClose);
    }

    public void AttendanceEventPopup(string title, string text, string desc, ImageAtlasType atlasType, UIAtlas atlas, string spriteName, EventDelegate.Callback onClose)
    {
        Show("Attendance", title, text, desc, atlas, spriteName, onClose);
    }

    /// <summary>Closes the newest popup and runs its closing callback.</summary>
    public void Close()
    {
        if (opened.Count == 0)
            return;
        PopUp popUp = opened[opened.Count - 1];
        opened.RemoveAt(opened.Count - 1);
        if (popUp.onClose != null)
            popUp.onClose();
    }
}

public abstract class BigPopUpView : MonoBehaviour
{
    /// <summary>While true an animation runs and the view may not be closed.</summary>
    public bool IsDoingAction { get; set; }

    public abstract void RequestData(Action<bool> responsedCallback);

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnClose()
    {
    }

    public void Open()
    {
        gameObject.SetActive(true);
        OnOpen();
    }

    public void Close()
    {
        OnClose();
        gameObject.SetActive(false);
    }
}

public class BigPopupControl : Lobby_Panel<BigPopupControl>
{
    public GameObject closeButton;
    private BigPopUpView current;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    public T GetBigPopupInst<T>() where T : BigPopUpView
    {
        return GetComponentInChildren<T>(true);
    }

    /// <summary>Opens the panel with the view T once the view's data has arrived.</summary>
    public void ShowBigPopup<T>() where T : BigPopUpView
    {
        T view = GetBigPopupInst<T>();
        view.RequestData((success) =>
        {
            if (!success)
                return;
            if (current != null && current != view)
                current.Close();
            current = view;
            LobbyPanelManager.inst.openPanel(this);
            SetActiveCloseButton(true);
            view.Open();
        });
    }

    public void SetActiveCloseButton(bool isActive)
    {
        closeButton.SetActive(isActive);
    }

    public void OnClickClose()
    {
        if (current != null && current.IsDoingAction)
            return;
        LobbyPanelManager.inst.closePanel(this);
    }

    protected override void OnClose()
    {
        if (current != null)
            current.Close();
        current = null;
    }
}

public class LobbyUIManager : MonoBehaviourInstance<LobbyUIManager>
{
    public GameObject loading;
    public bool isLoading;

    /// <summary>Marks the lobby as loading; the indicator shows only if loading lasts past delay.</summary>
    public void LoadingOn(string text, float delay)
    {
        isLoading = true;
        CancelInvoke("ShowLoading");
        Invoke("ShowLoading", delay);
    }

    public void LoadingOff()
    {
        isLoading = false;
        CancelInvoke("ShowLoading");
        loading.SetActive(false);
    }

    private void ShowLoading()
    {
        loading.SetActive(isLoading);
    }
}

public class BackKeyControl : MonoBehaviourInstance<BackKeyControl>
{
    public Action returnAction;

    public void ClearReurnAction()
    {
        returnAction = null;
    }
}

public class MailIcon : MonoBehaviour
{
    public GameObject newMark;

    public void setMailIcon(bool isNew)
    {
        newMark.SetActive(isNew);
    }
}

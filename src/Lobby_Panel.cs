/*
 * Gives each lobby panel type a static instance, option flags, registration with LobbyPanelManager
 * and open/close with an alpha fade. Awake registers the panel, resets its options and then calls
 * the subclass's _Awake, so subclasses set their flags there. open activates the object and tweens
 * the UIPanel alpha to 1, calling OnOpened when the tween ends. close calls OnClose and fades to
 * 0, then runs OnClosed, zeroes the alpha and deactivates the object. OnOpen is called from Start or
 * OnEnable, so it follows activation; only a reopen during the close fade-out, which changes no
 * activation, calls it from open.
 */
using System.Collections.Generic;
using UnityEngine;

/* 공통 기능:
 *  1. Panel Prefab 이름으르 Panel 검색
 *  2. Panel open / close
 *  3. Panel에 option 설정
 *	4. singleton
 *	5. 페이드 인 아웃
 */

/* 메인 기능:
 *	1. 로비 Static panel (close 불가)을 체크해서 Popup Panel(close 가능)이 떠있으면 closeAll 시킨다.
 *		(예, 발전소, Popup Panel이 두개가 동시에 오픈되지는 않도록 발전소가 열려 있으면 closeAll 시키고 prefab 찾아서 생성한다.)
 *	2. ESC 키를 누르면 Popup Panel 들을 리스트로 체크해서 가장 마지막 Open 된 Popup 부터 차례로 Close 시킨다.
 */

/* 사용처:
 *   그냥 Prefab 에 붙여줌.
 *   Option에 최소 Closable 을 설정하지 않으면 Static Panel로 생성됨.
 *   OnDestroyed() 를 오버로딩 시키지 말것. (LobbyMenu나 ESC키를 이용하여 close 되었을 때 _OnClosed나 _OnDestroy를 상속시켜서 처리할 것.)
 */

public interface Lobby_Panel_Interface
{
    // for controlling
    void open();
    void close();

    // for checking
    string Name();
    bool IsClosable();
    bool IsOpened();
    bool IsStaticPanel();
}

// T에는 자기 자신
public class Lobby_Panel<T> : MonoBehaviour, Lobby_Panel_Interface where T : Lobby_Panel<T>
{
    public enum Options
    {
        /// <summary>
        /// Each value is a separate bit, so flags combine with | and are tested with &amp;; for
        /// example, Closable | Static is 0x0C.
        /// </summary>
        None = 0x00,
        OpenableAfterEndGame = 0x01,
        FadeOff = 0x02,
        Static = 0x04,          // 로비 화면 돌아갔을 때 다 켜져있는지 체크.
        Closable = 0x08,        // esc 키 에 의해 close 가능
        BlockBackEvent = 0x10,  // esc 키 block
    };
    private Options options;
    // static reference
    private static T _instance;
    public static T inst
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    public static T Instance
    {
        get { return _instance; }
    }

    // 일반 멤버
    public bool isInitialized = false;
    protected bool isOpened = false;

    protected void SetOption(Options options)
    {
        this.options = options;
    }

    protected void AddOption(Options option)
    {
        options = options | option;
    }

    public bool IsClosable()
    {
        return (options & Options.Closable) != 0;
    }

    public bool IsStaticPanel()
    {
        return (options & Options.Static) != 0;
    }

    void Awake()
    {
        // *
        // set instance
        // - singleton-pattern을 처리하기 위한 코드
        if (_instance == null)
            _instance = this as T;
        else if (_instance != this)
        {
            // A second instance of the same type takes over the static reference and stops here.
            // It is not registered, keeps its options and does not run _Awake.
            Debug.LogError("MonoBehaviourInstance could not make duplicated instance");
            _instance = this as T;
            return;
        }

        // Registration comes before options are reset to None and before _Awake, so the options a
        // subclass sets in _Awake are the ones kept.
        LobbyPanelManager.inst.addPanel(this);
        // *

        // *
        // default options
        options = Options.None;
        // *

        // *
        // 페이드 콜백 이벤트 리스트 => 맨위에서 일단 이렇게 초기화 해준다.
        if (uiPanel == null)
            uiPanel = GetComponent<UIPanel>();

        if (eventOnFinishedFadeList == null)
            eventOnFinishedFadeList = new List<EventDelegate>();

        if (eventOnFinishedFade == null)
            eventOnFinishedFade = new EventDelegate();

        // 페이드인/아웃 일때 Callback 이벤트를 보낼 클래스 선정 => 기본은 현재 class
        if (Event_Target_Class_Fade_In == null)
            Event_Target_Class_Fade_In = gameObject.GetComponent<T>();
        // By default both fade callbacks are looked up by method name on this panel itself.
        if (Event_Target_Class_Fade_Out == null)
            Event_Target_Class_Fade_Out = gameObject.GetComponent<T>();
        // *

        _Awake();

        // A static panel counts as opened without open being called, so open on it does nothing
        // until it has been closed once.
        if (IsStaticPanel())
            isOpened = true;
    }

    void OnDestroy()
    {
        // Only the instance held in the static reference clears it and runs _OnDestroy. Any other
        // still leaves the manager, since a duplicate that took over the reference leaves the
        // registered original behind.
        if (_instance == this)
        {
            _instance = null;
            LobbyPanelManager.inst.removePanel(this);
            _OnDestroy();
        }
        else
            LobbyPanelManager.inst.removePanel(this);
    }

    protected virtual void _Awake()
    {
    }

    protected virtual void _OnDestroy()
    {
    }

    protected virtual void OnStart()
    {
    }

    protected virtual void OnOpen()
    {
    }

    protected virtual void OnOpened()
    {
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnClosed()
    {
    }

    void Start()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            OnStart();
            // On first start OnOpen runs only for a panel already marked opened, such as a static
            // panel or one opened before Start.
            if (isOpened)
                OnOpen();
        }
    }

    void OnEnable()
    {
        // Skipped until Start has run, so the first activation does not call OnOpen twice.
        // Afterwards OnOpen runs only when activation actually changes the object's state.
        if (!isInitialized)
            return;

        OnOpen();
    }

    // *
    // 페이드 인, 아웃 시 콜백 이벤트를 보낼 클래스
    public MonoBehaviour Event_Target_Class_Fade_In
    {
        get { return monoEventTargetClassFadeIn; }
        set { monoEventTargetClassFadeIn = value; }
    }
    public MonoBehaviour Event_Target_Class_Fade_Out
    {
        get { return monoEventTargetClassFadeOut; }
        set { monoEventTargetClassFadeOut = value; }
    }

    public bool IsFadeOff()
    {
        return (options & Options.FadeOff) != 0;
    }

    // 페이드 인, 아웃 전에 필요한 변수
    protected UIPanel uiPanel = null;
    protected EventDelegate eventOnFinishedFade = null;
    protected List<EventDelegate> eventOnFinishedFadeList = new List<EventDelegate>();
    protected MonoBehaviour monoEventTargetClassFadeIn = null;
    protected MonoBehaviour monoEventTargetClassFadeOut = null;
    protected bool isFading = false;     // 페이드 아웃 중에 다시 오픈하는 바람에 불러온 이벤트. onfinishedFadeOut을 개별 판넬스크립트에 추가해준 이유..
    protected float FADE_IN_DURATION = 0.25f;
    protected float FADE_OUT_DURATION = 0.25f;
    /// <summary>
    /// These names must match the public callback methods below, because the EventDelegate finds
    /// its target method by name.
    /// </summary>
    private string callbackFinishedFadeIn = "onfinishedFadeIn";
    private string callbackFinishedFadeOut = "onfinishedFadeOut";
    // *

    public void open()
    {
        if (isOpened)
            return;
        // isOpened is set before the fade, so a second open during the fade-in returns at once.
        isOpened = true;
        // During a close fade-out the object is still active, so activating it calls no OnEnable
        // and OnOpen is called here instead.
        if (isFading && gameObject.activeSelf)
            OnOpen();
        activePanel();
        if (!IsFadeOff())
            FadeIn();
        else
        {
            // With FadeOff the panel appears at full alpha and OnOpened runs immediately instead
            // of after a tween.
            setPanelAlpha(1f);
            OnOpened();
        }

    }

    public void close()
    {
        if (!isOpened)
            return;

        // isOpened is cleared before the fade-out starts, so IsOpened reports false and the
        // manager's popup checks skip this panel while it is still fading.
        isOpened = false;

        OnClose();

        if (!IsFadeOff())
            FadeOut();
        else
        {
            setPanelAlpha(0f);
            // The FadeOff path runs the same finish step directly, which calls OnClosed and
            // deactivates the panel at once.
            onfinishedFadeOut();
        }
    }

    public bool IsOpened()
    {
        return isOpened;
    }

    public string Name()
    {
        return gameObject.name;
    }

    // *
    // panel 기본 로직
    private void activePanel()
    {
        gameObject.SetActive(true);
    }
    private void deactivePanel()
    {
        gameObject.SetActive(false);
    }
    public void setPanelAlpha(float _alpha)     // 바로 알파값 설정
    {
        uiPanel.alpha = _alpha;
    }
    // *

    // *
    // 페이드 인, 아웃 기능
    private void setFinishCallBack(MonoBehaviour eventTarget, string method)
    {
        // After the first call the tween's onFinished is this same list object, so clearing it
        // also empties the list and only the new callback remains.
        if (gameObject.GetComponent<TweenAlpha>().onFinished.Count > 0)
            gameObject.GetComponent<TweenAlpha>().onFinished.Clear();

        // 페이드 인, 아웃에 끝나는 시점에 콜백 이벤트 설정 및 넘겨주기
        eventOnFinishedFade.Set(eventTarget, method);
        // The one shared delegate is re-pointed at the fade-in or fade-out method on each call.
        eventOnFinishedFadeList.Add(eventOnFinishedFade);
        gameObject.GetComponent<TweenAlpha>().onFinished = eventOnFinishedFadeList;
    }

    public void clearEventList()
    {
        if (eventOnFinishedFadeList != null || eventOnFinishedFadeList.Count > 0)
            eventOnFinishedFadeList.Clear();
    }

    // 페이드 기능의 실제 구현 부분

    public void FadeIn()
    {
        isFading = true;
        // The tween is added before setFinishCallBack, because that method reads it with
        // GetComponent.
        if (!gameObject.GetComponent<TweenAlpha>())
            gameObject.AddComponent<TweenAlpha>();

        setFinishCallBack(Event_Target_Class_Fade_In, callbackFinishedFadeIn);
        // Alpha goes to 1 over FADE_IN_DURATION, starting from the current alpha, which the
        // fade-out finish leaves at 0.
        TweenAlpha.Begin(gameObject, FADE_IN_DURATION, 1f, 0f);   // 화면에 출력
    }
    public void FadeOut()
    {
        isFading = true;
        if (!gameObject.GetComponent<TweenAlpha>())
            gameObject.AddComponent<TweenAlpha>();

        setFinishCallBack(Event_Target_Class_Fade_Out, callbackFinishedFadeOut);
        TweenAlpha.Begin(gameObject, FADE_OUT_DURATION, 0f, 0f);  // 화면에서 감추기
    }
    // 페이드 콜백 이벤트
    public void onfinishedFadeIn()
    {
        OnOpened();
        isFading = false;
    }
    public void onfinishedFadeOut()
    {
        OnClosed();
        isOpened = false;
        isFading = false;

        // 비활성화 하기 전에 알파값만 초기화 (애니매이션의 시작점을 0으로 설정하기 위해서...)
        uiPanel.alpha = 0f;

        clearEventList();
        // Deactivating the object triggers any OnDisable on the subclass, so its cleanup runs
        // after OnClosed.
        deactivePanel();
    }
    // *
}

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;
using Neptune.Http;

public class Lobby_Notice : Lobby_Panel<Lobby_Notice>
{
    private GameObject objNotice_Btn1;
    private GameObject objNotice_Btn2;
    private UILabel lbNotice_Btn1;
    private UILabel lbNotice_Btn2;
    private UITexture textureNotice;

    private Notice selectedNotice;
    public Notice Selected_Notice
    {
        get { return selectedNotice; }
        set
        {
            selectedNotice = value;
        }
    }

    /// <summary>
    /// Tabs are built from this list once, in _Awake, so it has to be filled before the panel first
    /// wakes; later changes add or remove no tabs. The tab with TabIndex i shows promotions[i].
    /// </summary>
    public List<Notice> promotions = new List<Notice>();		// 설정탭용 리스트 (서버에서 받아옵니다)

    public Transform tabContent;				// 선택 탭을 올릴 곳
    public List<NoticeTabButton> tabs = new List<NoticeTabButton>();	// 선택 탭 리스트
    /// <summary>
    /// Added as a component in _Awake; it supplies the download URL, the cache lookup and the
    /// download that LoadTexture uses.
    /// </summary>
    private NoticeTextureLoader textureLoader;
    /// <summary>
    /// Reused for every in-game link of its button; cleared before each Set so only the current
    /// method name is bound.
    /// </summary>
    EventDelegate btnEvent1 = new EventDelegate();
    EventDelegate btnEvent2 = new EventDelegate();

    protected override void _Awake()
    {
        // SetOption replaces the flags, so this panel is Closable but not Static: it counts as a
        // popup that closeAllPopupPanel and the Close button can hide.
        SetOption(Options.Closable);
        objNotice_Btn1 = transform.Find("Btn_Notice_Event1").gameObject;
        objNotice_Btn2 = transform.Find("Btn_Notice_Event2").gameObject;
        lbNotice_Btn1 = transform.Find("Btn_Notice_Event1/Label_Btn_Noice_Event").GetComponent<UILabel>();
        lbNotice_Btn2 = transform.Find("Btn_Notice_Event2/Label_Btn_Noice_Event").GetComponent<UILabel>();
        textureNotice = transform.Find("Texture_Notice").GetComponent<UITexture>();

        textureLoader = gameObject.AddComponent<NoticeTextureLoader>();

        InitTabButton();
    }

    void OnEnable()
    {
        // Each time the panel is shown, the first tab's banner and buttons are reloaded.
        // OnClickTab indexes promotions directly, so at least one notice is needed here.
        OnClickTab(0);
    }

    void OnDisable()
    {
        // The banner reference is dropped before UnloadUnusedAssets, so the loaded image is no
        // longer held by this panel when unused assets are released.
        if (textureNotice != null)
        {
            textureNotice.mainTexture = null;
        }
        Resources.UnloadUnusedAssets();

        // The base panel deactivates the object when its fade-out ends, so this popup appears
        // after the notice has closed. The amount is reset to zero afterwards, so each pending
        // reward is announced once.
        if(Lobby.inst.lobby.lastRewardBP > 0)
        {
            Goods Reward_BP = new Goods(GoodsType.ASSET, AssetType.BEARPOINT.ToString(), Lobby.inst.lobby.lastRewardBP);

            string body = Korean.ReplaceJosa(LocalizationDB.StringFormat("미수령 보상 {0} {1}개를 획득했습니다.", LocalizationDB.Dynamic("베어포인트"), Reward_BP.amount));

            PopUpControl.inst.RewardPopup(string.Empty, body, Reward_BP.GetSpriteAtlas(), Reward_BP.GetSpriteName());

            Lobby.inst.lobby.lastRewardBP = 0;
        }
    }

    private void InitTabButton()
    {
        if (promotions == null)
        {
            ArchLogger.Error("[Lobby_Notice.SetTabButton] promotions is null");
            return;
        }

        tabs.Clear();

        for (int i = 0; i < promotions.Count; ++i)
        {
            // One tab prefab is instantiated per notice under tabContent. The position set here is
            // only a start value, because the UITable reposition at the end lays the tabs out.
            var obj = GameObject.Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyUI/NoticeTabButton"));

            NoticeTabButton tab = obj.GetComponent<NoticeTabButton>();

            obj.transform.SetParent(tabContent);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.one;

            tab.TabIndex = i;
            tab.TabImageHash = promotions[i].imageHash;
            tab.TabName.text = promotions[i].title;

            tab.TabButton.onClick.Clear();
            // tab is declared inside the loop, so each handler captures its own tab and index. A
            // click selects the tab, records its image hash as seen and hides its new icon.
            tab.TabButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickTab(tab.TabIndex);
                GlobalData.AddNotice(tab.TabImageHash);
                tab.TabNewIcon.SetActive(false);
            }));
            // The new icon shows until this image hash has been recorded by a click, so a notice
            // whose image hash changes shows as new again.
            tab.tabNewIcon.SetActive(!GlobalData.IsExistNotice(promotions[i].imageHash));

            tabs.Add(tab);
        }

        tabContent.GetComponent<UITable>().Reposition();
    }

    private void OnClickTab(int selectedIndex)
    {
        // Every tab is repainted, so only the tab whose TabIndex equals selectedIndex keeps the
        // selected sprite.
        foreach (var tab in tabs)
        {
            // 선택한 탭 버튼의 스프라이트 변경
            string sprite = ((tab.TabIndex == selectedIndex) ? "PopupTabButton_Select" : "PopupTabButton_Normal");

            tab.TabSprite.spriteName = sprite;
        }

        // selectedIndex must be a valid index into promotions.
        selectedNotice = promotions[selectedIndex];				// 현재 선택된 탭의 공지 데이터 선택

        // The banner loads in a coroutine while the buttons are set up at once, so the buttons can
        // appear before the image does. A load still running for the tab selected before is
        // stopped, so only the selected notice's banner is shown.
        StopAllCoroutines();
        StartCoroutine(LoadTexture());							// 텍스처를 로드하는 코루틴 실행

        SetButtonFormat();
    }

    // 텍스처를 비동기 방식으로 로드하는 코루틴
    private IEnumerator LoadTexture()
    {
        // The URL is taken before any yield, from the notice that was selected when this load
        // started.
        string downloadURL = textureLoader.GetDowloadURL(selectedNotice);

        // 공지사항 배너 이미지 로드
        bool needUpdate = false;

        // needUpdate is set inside the cache callback and read after this yield, so the code
        // expects the callback to have run by the time the lookup finishes. A null texture means
        // there is no usable cached copy.
        yield return textureLoader.GetLocalTexture(selectedNotice, (texture) =>
        {
            if (texture != null)
            {
                SetMainTexture(texture);

            }
            else
            {
                needUpdate = true;
            }
        });

        if (needUpdate)
        {
            // Reached only on a cache miss; the downloaded texture is shown through the same
            // SetMainTexture path.
            yield return textureLoader.DownLoadTexture(downloadURL, selectedNotice, false, (webTexture) =>
            {
                SetMainTexture(webTexture.texture);
            });
        }

    }

    private void SetMainTexture(Texture2D texture)
    {
        // A null texture leaves the banner empty and skips the enable toggle below.
        if (texture == null)
        {
            if (textureNotice.mainTexture != null)
                textureNotice.mainTexture = null;
            return;
        }
        if (textureNotice.mainTexture != null)
            textureNotice.mainTexture = null;
        
        textureNotice.mainTexture = texture;

        // 텍스처 로딩이 끝나면 게임오브젝트를 비활성하고 다시 활성화 시켜 텍스처 강제 로딩시키기
        textureNotice.enabled = false;
        textureNotice.enabled = true;
    }

    // 버튼 표시 방식의 전환
    void SetButtonFormat()
    {

        // buttonValue picks how many link buttons show; for example, 1 shows only the first
        // button, labelled with firstButtonInText, at (posXButtonFirst, posYButtonFirst). A value
        // other than 0, 1 or 2 matches no case and leaves both buttons as the previous notice set
        // them.
        switch (Selected_Notice.buttonValue)
        {
            // 0 : invisible
            case 0:
                SetActiveButton1(false);
                SetActiveButton2(false);
                break;
            // 1 : 1ea use only 
            case 1:
                {
                    SetActiveButton1(true);
                    SetActiveButton2(false);
                    SetLabelBtn1(Selected_Notice.firstButtonInText);
                    SetPosBtn1(Selected_Notice.posXButtonFirst, Selected_Notice.posYButtonFirst);
                }
                break;
            // 2 : 2ea use only
            case 2:
                {
                    SetActiveButton1(true);
                    SetActiveButton2(true);
                    SetLabelBtn1(Selected_Notice.firstButtonInText);
                    SetLabelBtn2(Selected_Notice.secondButtonInText);
                    SetPosBtn1(Selected_Notice.posXButtonFirst, Selected_Notice.posYButtonFirst);
                    SetPosBtn2(Selected_Notice.posXButtonSecond, Selected_Notice.posYButtonSecond);
                }
                break;
        }

    }
    // Link 버튼의 on/off
    void SetActiveButton1(bool _activeOn)
    {
        objNotice_Btn1.SetActive(_activeOn);
    }
    void SetActiveButton2(bool _activeOn)
    {
        objNotice_Btn2.SetActive(_activeOn);
    }
    // 버튼의 위치 설정
    public void SetPosBtn1(float _x, float _y)
    {
        // The position is in the parent's local space, and z becomes 0 because a Vector2 is
        // assigned.
        objNotice_Btn1.transform.localPosition = new Vector2(_x, _y);
    }
    public void SetPosBtn2(float _x, float _y)
    {
        objNotice_Btn2.transform.localPosition = new Vector2(_x, _y);
    }
    // 버튼의 이름표 설정
    public void SetLabelBtn1(string _content)
    {
        lbNotice_Btn1.text = _content;
    }
    public void SetLabelBtn2(string _content)
    {
        lbNotice_Btn2.text = _content;
    }
    // 1. 사운드 재생 2. 버튼의 내용에서 http 체크
    public void OnClickBtnEvent1()
    {
        // 버튼 사운드
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);
        // 버튼 http 체크

        if (Selected_Notice.linkInformationButtonFirst.Contains("http://") || Selected_Notice.linkInformationButtonFirst.Contains("https://"))
            GoBtnLink1();
        else
            GoBtnEvent1();       	// 인 게임으로 넘어가야 하는 이벤트
    }
    public void OnClickBtnEvent2()
    {
        // 버튼 사운드
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);
        // 버튼 http 체크
        if (Selected_Notice.linkInformationButtonSecond.Contains("http://") || Selected_Notice.linkInformationButtonSecond.Contains("https://"))
            GoBtnLink2();
        else
            GoBtnEvent2();       	// 인 게임으로 넘어가야 하는 이벤트
    }

    public void GoBtnLink1()
    {
        // A {0} marks the first link as a template. The server issues a key, then {0} is replaced
        // by the URL-escaped key and {1} by the escaped player nickname, as in
        // ...?key={0}&name={1}.
        if (Selected_Notice.linkInformationButtonFirst.Contains("{0}"))       // Notice 아이디 발급 체크
        {
            string urlStr = ApiConstants.Url("/esoul/registration/issue");
            var request = HttpRequestFactory.Get(urlStr);

            RequestDelegate.request<TransferKey>(request, (err, res) =>
            {
                // On a request error only an alert is shown and no page opens.
                if (err != null)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("연동이 실패했습니다."));
                    return;
                }

                string url = string.Format(Selected_Notice.linkInformationButtonFirst, WWW.EscapeURL(res.key), WWW.EscapeURL(Lobby.inst.user.PlayUser.nickname));
                Application.OpenURL(url);
            });
        }
        else
            Application.OpenURL(Selected_Notice.linkInformationButtonFirst);  // URL Redirect 하는 곳
    }
    public void GoBtnLink2()
    {
        // The second link is opened as written; no key is requested for it.
        Application.OpenURL(Selected_Notice.linkInformationButtonSecond);   // URL Redirect 하는 곳
    }
    public void GoBtnEvent1()
    {
        btnEvent1.Clear();      // Event Delegate를 안에 데이터가 겹칠 수도 있으니
        // Set binds by name to a method on this Lobby_Notice, so the link text must match one of
        // its method names exactly, such as GoToItemShop. Execute then calls it at once.
        btnEvent1.Set(GetComponent<Lobby_Notice>(), Selected_Notice.linkInformationButtonFirst);
        btnEvent1.Execute();
    }
    public void GoBtnEvent2()
    {
        btnEvent2.Clear();      // Event Delegate를 안에 데이터가 겹칠 수도 있으니
        btnEvent2.Set(GetComponent<Lobby_Notice>(), Selected_Notice.linkInformationButtonSecond);
        btnEvent2.Execute();
    }
    // 화면 전환 시 상점으로 넘어가게 하는 로직
    public void GoToShop()
    {
        // Each shop shortcut switches the main menu to a container and index, then closes this
        // panel so its fade-out and OnDisable run. The index is passed to ShowContainer unchanged.
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Shop, -1);
        close();
    }
    public void GoToGacha()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.MysteryPC, 0);
        close();
    }
    public void GoToMileageShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.MysteryPC, 1);
        close();
    }
    public void GoToCreditShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.MysteryPC, 2);
        close();
    }
    public void GoToHomeShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Shop, 0);
        close();
    }
    public void GoToIAPShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Shop, 1);
        close();
    }
    public void GoToItemShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Shop, 2);
        close();
    }
    public void GoToSkinShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Shop, 3);
        close();
    }
    public void GoToPotenShop()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Shop, 4);
        close();
    }
    public void GoToInven()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Collection, (int)CollectionCategory.Inven);
        close();
    }
    public void GoToStory()
    {
        Lobby_MainMenu.inst.ShowContainer(ContainerTab.Collection, (int)CollectionCategory.Story);
        close();
    }
    public void GoToFAQ()
    {
        // The help shortcuts open help pages without closing the notice panel.
        Singleton<HelpShiftObject>.inst.onShowFAQsClick();
    }
    public void GoToNotice()
    {
        Singleton<HelpShiftObject>.inst.onShowFAQSection("17");

    }
    // 버튼 이벤트 처리
    public void OnClickNotice(ButtonProperty property)
    {
        // optionText comes from the clicked ButtonProperty. Close goes through the panel manager,
        // which closes this panel only if it is registered; any other text does nothing.
        switch (property.optionText)
        {
            case "Close":
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);
                LobbyPanelManager.inst.closePanel(this);
                break;
            case "Event1":
                OnClickBtnEvent1();
                break;
            case "Event2":
                OnClickBtnEvent2();
                break;
        }
    }

    /// <summary>
    /// Shape of the registration-issue response; only key is read, and it fills the first link's
    /// template.
    /// </summary>
    public class TransferKey
    {
        public string key;
    }

}   // end of class

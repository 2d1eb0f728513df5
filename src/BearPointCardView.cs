/*
 * Runs the points-based card draw pop-up: the lobby buttons start a single, six-card or free draw,
 * and the player then flips small cards to see the rewards. SelectCard checks the price, switches
 * the buttons into the chosen mode and calls the server through PurchaseRoulette or FreeRoulette;
 * the response fills popupGoods or the small cards' faces. Animation-event scripts on the card
 * objects call SetBlock and ShowRewardPopup back into this view. In six-card mode, Update waits
 * until every card shows its reward and then offers a "draw again" button. Reset returns every
 * field and the free-draw button to the idle state.
 */
using BlackSurvival.Model;
using Neptune.Http;
using Sw.Lobby.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BearPointCardView : BigPopUpView
{
    /// <summary>
    /// Enabled together with IsDoingAction by SetBlock to stop touches while a card animation runs;
    /// Awake rebinds this and the other serialized fields by path, replacing inspector values.
    /// </summary>
    [SerializeField]
    private BoxCollider2D blockCollider;
    [SerializeField]
    private GameObject bigCard;
    [SerializeField]
    private Animator bigCardAnimator;
    [SerializeField]
    private UIPanel cardsObj;
    [SerializeField]
    private GameObject buttons;
    [SerializeField]
    private GameObject title;

    /// <summary>
    /// SetActiveOnceButton keeps exactly one of these two visible; the free button shows only while
    /// the free draw is available.
    /// </summary>
    public GameObject onceButton;
    public GameObject freeButton;
    /// <summary>
    /// Counts down to the next free draw; when it finishes, its callback swaps the paid button back
    /// to the free one.
    /// </summary>
    public ExpiredTimeLabel rouletteDtm;

    /// <summary>
    /// A card's index is both the optionNumber its button sends and, in a six-card draw, the index
    /// of the server result it shows.
    /// </summary>
    public List<BearPointSmallCard> smallCards;

    public BearPointCard.CardKind CardKind
    {
        get
        {
            return this.cardKind;
        }
    }

    /// <summary>
    /// Animator state names: Finish flips a small card to its reward, Rot starts the big card's
    /// animation.
    /// </summary>
    private const string SMALL_CARD_SELECT_MOTION = "Select";
    private const string SMALL_CARD_UNSELECT_MOTION = "Unselect";
    private const string SMALL_CARD_CONFIRM_MOTION = "Confirm";
    private const string SMALL_CARD_FINISH_MOTION = "Finish";
    private const string SMALL_CARD_ROT_MOTION = "Rot";

    /// <summary>
    /// Seconds, counted in Update, that must pass once every small card shows its reward before the
    /// completion alert appears.
    /// </summary>
    private const float STOP_TIME = 1f;

    /// <summary>
    /// Product bought by the current draw, looked up by roulette type and count; cleared by Reset.
    /// </summary>
    private Product roulette;
    private ProvideResult result;
    private List<Character> ownCharacters;
    /// <summary>
    /// Reward of a single or free draw, written when the server answers and shown by SelectOnce and
    /// ShowRewardPopup.
    /// </summary>
    private Goods popupGoods;

    /// <summary>
    /// Guards that stop a second big-card or small-card pick until Reset or a failed purchase
    /// clears them.
    /// </summary>
    private bool isSelectBigCard = false;
    private bool isSelectSmallCard = false;

    /// <summary>
    /// The clear-all button has two roles: blue while it opens all six cards, orange once it
    /// becomes the "draw again" button.
    /// </summary>
    private readonly Color32 CLEARALL_COLOR = new Color32(72, 153, 232, 255);
    private readonly Color32 RETURN_COLOR = new Color32(248, 165, 66, 255);

    /// <summary>
    /// True only during a six-card draw, from SelectCard until Update raises the completion alert;
    /// it drives the check in Update.
    /// </summary>
    private bool isWaitingAllOpened = false;
    /// <summary>
    /// Stops ShowAll from flipping cards and playing its sound a second time.
    /// </summary>
    private bool clearAll = false;
    private float progressTick = 0f;

    private BearPointCard.CardKind cardKind = BearPointCard.CardKind.NONE;

    [SerializeField]
    private ArchTweenButton clearAllButton;
    [SerializeField]
    private UILabel clearAllLabel;
    [SerializeField]
    private ArchTweenButton showAllCollider;

    /// <summary>
    /// No data has to be loaded before opening, so success is reported at once.
    /// </summary>
    public override void RequestData(Action<bool> responsedCallback)
    {
        responsedCallback(true);
    }

    private void Awake()
    {
        this.blockCollider = this.GetComponent<BoxCollider2D>();
        this.bigCard = this.transform.Find("Main/Cards/Silver_Card").gameObject;
        this.bigCardAnimator = this.transform.Bind<Animator>("Main/Cards");
        this.cardsObj = this.transform.Bind<UIPanel>("Rollet");
        this.buttons = this.transform.Find("Main/Buttons").gameObject;
        this.title = this.transform.Find("Main/Title").gameObject;
        this.clearAllButton = this.transform.Bind<ArchTweenButton>("Rollet/ClearAllButton");
        this.clearAllLabel = this.clearAllButton.transform.Bind<UILabel>("Label");
        this.showAllCollider = this.cardsObj.transform.Bind<ArchTweenButton>("ShowAllCollider");

        this.ownCharacters = new List<Character>();

        this.isSelectBigCard = false;
        this.isSelectSmallCard = false;
    }

    /// <summary>
    /// Every open starts from a clean state, so leftovers from the last draw never show.
    /// </summary>
    protected override void OnOpen()
    {
        this.Reset();
    }

    /// <summary>
    /// True only when every small card is in state Back, the state in which BearPointSmallCard
    /// shows the reward image.
    /// </summary>
    private bool isAllCardOpened()
    {
        for (int i = 0; i < this.smallCards.Count; i++)
        {
            if (this.smallCards[i].GetCardState() != BearPointCard.CardState.Back)
                return false;
        }

        return true;
    }

    /// <summary>
    /// While a six-card draw runs, time adds up only on frames where every card shows its reward;
    /// after more than STOP_TIME the alert is shown once, and its callback turns the clear-all
    /// button into the return button.
    /// </summary>
    private void Update()
    {
        if(this.isWaitingAllOpened)
        {
            if(this.isAllCardOpened())
            {
                this.progressTick += Time.deltaTime;
                if(this.progressTick > BearPointCardView.STOP_TIME)
                {
                    this.isWaitingAllOpened = false;
                    PopUpControl.inst.Alert(LocalizationDB.Dynamic("베어포인트 뽑기 보상이 모두 지급되었습니다."), this.ShowReturnButton);
                }
            }
        }
    }

    /// <summary>
    /// Turns the clear-all button into "draw again", which calls Reset, lets the pop-up close again
    /// and removes the collider that caught taps on the card area.
    /// </summary>
    private void ShowReturnButton()
    {
        if(!this.clearAllButton.gameObject.activeSelf)
        {
            this.clearAllButton.gameObject.SetActive(true);
        }

        Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(true);
        this.showAllCollider.gameObject.SetActive(false);

        this.clearAllButton.isEnable(true);
        this.clearAllButton.color = this.RETURN_COLOR;
        this.clearAllButton.SetClickCallback(new EventDelegate(this.Reset));
        this.clearAllLabel.text = LocalizationDB.Dynamic("다시 뽑기");
    }

    /// <summary>
    /// Starts a draw from one of the lobby buttons; the guard flag is set first and cleared again
    /// if points are short, so a fast double tap cannot buy twice.
    /// </summary>
    public void SelectCard(ButtonProperty property)
    {
        if (this.isSelectBigCard)
        {
            ArchLogger.Warning("[BearPointCardView.SelectCard] Already Select Big Card");
            return;
        }

        this.isSelectBigCard = true;

        switch (property.optionText)
        {
            case "Once":
                // A paid draw is refused before any request when the player's points are below the
                // product price, e.g. 80 points against a price of 100.
                this.roulette = GameDB.product.FindRoulett(RouletteType.BEARPOINT_ROULETTE.ToString(), 1);
                if (Lobby.inst.user.PlayUser.bearPoint < this.roulette.price)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
                    this.isSelectBigCard = false;
                    return;
                }
                this.cardKind = BearPointCard.CardKind.Once;
                this.clearAllButton.gameObject.SetActive(false);
                // In single mode a tap on the card area does nothing; only a small card's own
                // button picks the reward.
                this.showAllCollider.SetClickCallback(new EventDelegate(this.Block));

                // Only the first result is used; it updates the inventory and keeps the reward for
                // when the player picks a card.
                this.PurchaseRoulette((ProvideResult result) => 
                {
                    ProvideResult temp = result.results[0];
                    if(temp.invenGoods != null)
                    {
                        Lobby.inst.inven.Update(temp.invenGoods);
                    }
                    this.popupGoods = result.results[0].rouletteGoods;
                });
                break;
            case "SixTimes":
                this.roulette = GameDB.product.FindRoulett(RouletteType.BEARPOINT_ROULETTE.ToString(), 6);
                if (Lobby.inst.user.PlayUser.bearPoint < this.roulette.price)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
                    this.isSelectBigCard = false;
                    return;
                }
                // Six-card mode lets the player flip cards one by one or all at once through the
                // clear-all button or the card-area collider.
                this.isWaitingAllOpened = true;
                this.cardKind = BearPointCard.CardKind.SixTimes;
                this.clearAllButton.gameObject.SetActive(true);
                this.showAllCollider.SetClickCallback(new EventDelegate(this.ShowAll));
                this.clearAllButton.color = this.CLEARALL_COLOR;
                this.clearAllButton.SetClickCallback(new EventDelegate(this.ShowAll));

                this.PurchaseSixTimes();

                break;
            case "Free":
                {
                    // The free draw uses the single-card product, shows the paid button with its
                    // countdown at once and asks the server through a separate call.
                    this.roulette = GameDB.product.FindRoulett(RouletteType.BEARPOINT_ROULETTE.ToString(), 1);
                    SetActiveOnceButton(true);
                    rouletteDtm.SetActiveTimeColor(false);
                    rouletteDtm.setDateTime(Lobby.inst.user.PlayUser.lastFreeBpRouletteDtm, () => { SetActiveOnceButton(false); });
                    this.cardKind = BearPointCard.CardKind.Once;
                    this.clearAllButton.gameObject.SetActive(false);
                    this.showAllCollider.SetClickCallback(new EventDelegate(this.Block));

                    this.FreeRoulette();
                    break;
                }
        }
        Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(false);
        // Shared by every mode: the close button and the lobby buttons are hidden while the draw
        // plays out and the big card starts its animation.
        this.showAllCollider.gameObject.SetActive(true);

        this.buttons.SetActive(false);
        this.title.SetActive(false);
        this.bigCardAnimator.Play(BearPointCardView.SMALL_CARD_ROT_MOTION);

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.BEARPOINT_CARD_START);
    }

    /// <summary>
    /// Puts the view back to idle: card faces, guards, mode, timers, button callbacks and the
    /// big-card and panel animations are reset, and the free-draw button is chosen from the last
    /// free-draw time.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < this.smallCards.Count; i++)
        {
            this.smallCards[i].Reset();
        }

        Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(true);

        this.cardKind = BearPointCard.CardKind.NONE;
        this.isSelectBigCard = false;
        this.isSelectSmallCard = false;
        this.buttons.SetActive(true);
        this.title.SetActive(true);

        this.cardsObj.alpha = 0f;
        this.bigCardAnimator.gameObject.SetActive(true);
        this.bigCard.SetActive(true);

        this.roulette = null;
        this.result = null;

        this.blockCollider.enabled = false;
        this.IsDoingAction = false;

        this.cardsObj.alpha = 0f;
        this.cardsObj.GetComponent<Animator>().Play("Ready");

        this.popupGoods = null;
        this.isWaitingAllOpened = false;
        this.progressTick = 0f;

        this.clearAllLabel.text = LocalizationDB.Dynamic("모두 열기");

        this.clearAll = false;

        this.showAllCollider.SetClickCallback(null);
        this.clearAllButton.SetClickCallback(null);

        // MinValue means no free draw has been recorded yet, so the free button is shown.
        if (Lobby.inst.user.PlayUser.lastFreeBpRouletteDtm == System.DateTime.MinValue)
        {
            SetActiveOnceButton(false);
        }
        else
        {
            // The stored time is shifted by the time-zone offset and then by the cooldown; e.g. a
            // last draw at 10:00 with a 24-hour cooldown gives 10:00 the next day, so at 20:00 the
            // 14 hours left show the paid button and the countdown.
            DateTime lastFreeBpRouletteDtm = Lobby.inst.user.PlayUser.lastFreeBpRouletteDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
            DateTime nextFreeBpRouletteTime = lastFreeBpRouletteDtm.AddHours(GameDB.constants.FREE_BP_ROULETTE_HOURS);
            TimeSpan timeSpan = nextFreeBpRouletteTime - System.DateTime.UtcNow;
            if (timeSpan.TotalSeconds > 0)
            {
                SetActiveOnceButton(true);
                rouletteDtm.SetActiveTimeColor(false);
                rouletteDtm.setDateTime(nextFreeBpRouletteTime, () => { SetActiveOnceButton(false); });
            }
            else
            {
                SetActiveOnceButton(false);
            };
        }
    }

    /// <summary>
    /// Taps on small cards are routed by mode; with no draw running (NONE) they are ignored.
    /// </summary>
    public void SelectSmallCard(ButtonProperty property)
    {
        switch (this.cardKind)
        {
            case BearPointCard.CardKind.Once:
                this.SelectOnce(property.optionNumber);
                break;
            case BearPointCard.CardKind.SixTimes:
                this.ShowSmallCard(property.optionNumber);
                break;
        }
    }

    /// <summary>
    /// Flips one card to its reward; the flip sound is left out when ShowAll flips many cards, so
    /// it plays once instead of six times.
    /// </summary>
    private void ShowSmallCard(int number, bool showAll = false)
    {
        Animator animator = this.smallCards[number].GetComponent<Animator>();
        animator.Play(BearPointCardView.SMALL_CARD_FINISH_MOTION);

        if (showAll == false)
        {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.BEARPOINT_CARD_FLIP);
        }
    }

    /// <summary>
    /// Flips every card that doesn't already show its reward and disables the clear-all button
    /// until ShowReturnButton enables it again.
    /// </summary>
    public void ShowAll()
    {
        if(this.clearAll == true)
        {
            return;
        }

        this.clearAll = true;
        this.clearAllButton.isEnable(false);
        for (int i = 0; i < this.smallCards.Count; i++)
        {
            if (this.smallCards[i].GetCardState() == BearPointCard.CardState.Back)
                continue;

            this.ShowSmallCard(i, true);
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.BEARPOINT_CARD_FLIP);
    }

    /// <summary>
    /// Single draw: only the first tapped card counts; input is blocked and the stored reward is
    /// put on that card before it flips, so the face is ready when the animation shows it.
    /// </summary>
    private void SelectOnce(int number)
    {
        if (this.isSelectSmallCard)
        {
            ArchLogger.Warning("[BearPointCardView.SelectSmallCard] Already Select Small Card");
            return;
        }

        this.isSelectSmallCard = true;
        this.SetBlock(true);
        Animator animator = this.smallCards[number].GetComponent<Animator>();

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.BEARPOINT_CARD_FLIP);
        this.SetBearPointRewardData(this.popupGoods, number);
        animator.Play(BearPointCardView.SMALL_CARD_FINISH_MOTION);
    }

    /// <summary>
    /// Result i goes to small card i; an entry without a reward leaves that card's face as it was.
    /// </summary>
    private void PurchaseSixTimes()
    {
        PurchaseRoulette((ProvideResult result) =>
        {
            for(int i = 0; i < result.results.Count; i++)
            {
                ProvideResult temp = result.results[i];
                if(temp.invenGoods != null)
                {
                    Lobby.inst.inven.Update(temp.invenGoods);
                }
                if(temp.rouletteGoods != null)
                {
                    this.SetBearPointRewardData(result.results[i].rouletteGoods, i);
                }
            }
        });
    }

    /// <summary>
    /// Shows a loading indicator during the purchase and only calls the callback after a non-null
    /// result, which is also kept in the result field.
    /// </summary>
    private void PurchaseRoulette(Action<ProvideResult> callback)
    {
        LobbyUIManager.inst.LoadingOn(null, 0.5f);

        Lobby_Product_Manager.inst.PurchaseItem(this.roulette, (ProductApi.PurchaseResult result) =>
        {
            LobbyUIManager.inst.LoadingOff();

            // A null result means the purchase failed: the close button comes back and the
            // card-area collider is hidden.
            if (result == null)
            {
                this.isSelectSmallCard = false;
                Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(true);
                this.showAllCollider.gameObject.SetActive(false);
                return;
            }

            this.result = result.provideResult;
            callback(result.provideResult);
        }, true);
    }

    /// <summary>
    /// Asks the server for the free draw; on an error it only logs and returns.
    /// </summary>
    private void FreeRoulette()
    {
        LobbyUIManager.inst.LoadingOn(null, 0.5f);

        HttpRequest request = UserApi.freeBpRoulette();
        RequestDelegate.request<UserApi.FreeBpRouletteResult>(request, (RequestDelegateError err, UserApi.FreeBpRouletteResult res) =>
        {
            LobbyUIManager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error("[BearPointCardView.FreeRoulette] UserApi.freeBpRoulette is failed.");
                return;
            }

            // The new free-draw time is saved to the user so the next Reset starts the countdown
            // from it.
            Lobby.inst.user.PlayUser.lastFreeBpRouletteDtm = res.lastFreeBpRouletteDtm;
            Lobby.inst.user.Update(Lobby.inst.user.PlayUser);

            ProvideResult temp = res.ProvideResult.results[0];
            if (temp.invenGoods != null)
            {
                Lobby.inst.inven.Update(temp.invenGoods);
            }

            this.popupGoods = temp.rouletteGoods;
        });
    }

    private void SetBearPointRewardData(Goods goods, int selectNum)
    {
        this.smallCards[selectNum].SetCardBack(goods);
    }
    
    /// <summary>
    /// Keeps IsDoingAction and the blocking collider in step; the animation-event scripts switch
    /// both on and off.
    /// </summary>
    public void SetBlock(bool isEnable)
    {
        this.IsDoingAction = isEnable;
        this.blockCollider.enabled = isEnable;
    }
    /// <summary>
    /// Click target that does nothing but log, used to swallow taps on the card area in single
    /// mode.
    /// </summary>
    public void Block()
    {
        ArchLogger.Debug("[BearPointCardView.Block]");
    }
    /// <summary>
    /// Called when a single-draw card finishes flipping: input is released, the reward pop-up is
    /// shown, and closing it brings up the return button.
    /// </summary>
    public void ShowRewardPopup()
    {
        this.SetBlock(false);
        PopUpControl.inst.RoulettePopup
        (
            Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 보상으로 받았습니다", this.popupGoods.GetNameWithAmount())),
            string.Empty,
            this.popupGoods.GetSpriteAtlas(),
            this.popupGoods.GetSpriteName(),
            this.ShowReturnButton
        );
    }

    /// <summary>
    /// Shows one of the two buttons and hides the other.
    /// </summary>
    private void SetActiveOnceButton(bool value)
    {
        onceButton.SetActive(value);
        freeButton.SetActive(!value);
    }
}

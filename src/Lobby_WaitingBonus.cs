/*
 * Gives a bonus reward after a player has waited 60 seconds in the match room. StartTimer resets
 * the state and starts a check that runs once a second. When 60 seconds pass with no bonus given
 * yet, the check requests the reward. It then shows the reward, passes its text to the caller's
 * callback and slides the panel down, then back up after five seconds. The timed check only
 * requests while no bonus has been given; after each later 60 seconds it stops and slides the
 * button down, and its tap requests the next bonus through OnClickBonusButton. StopTimer
 * cancels the check, slides the panel up and closes it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using BlackSurvival.Model;
using Neptune.Http;
using System;

public class Lobby_WaitingBonus : Lobby_Panel<Lobby_WaitingBonus>
{

   
    private const float Reward_Show_Duration = 5f;
    /// <summary>
    /// Seconds of waiting before the first bonus is requested automatically.
    /// </summary>
    private const float First_Bonus_Time = 60f;
    private const float Check_Interval = 1f;
    private const float Position_X_Lobby = 494.4f;
    private const float Position_Y_Lobby_DownPoint = 465f;
    private const float Position_Y_Lobby_StartingPoint = 527f;


    private TimeSpan currentIntervalTime;
    private DateTime lastRewardTime;

    private int bonusCount;
    private bool isRunningTimer = false;
    private bool isDoingRequest = false;

    public UILabel rewardDesc;
    public UISprite rewardIcon;
    public Transform trans;
    public GameObject objButton;
    public GameObject objReward;
    public event GetRewardsHandler OnUpdateReward;
    Action<string, float> rewardCallback;

    /// <summary>
    /// True until the first bonus request succeeds, since bonusCount rises only on success.
    /// </summary>
    public bool IsFirstReward
    {
        get
        {
            if (bonusCount == 0)
            {
                return true;
            }

            return false;
        }
    }


    public delegate void GetRewardsHandler(string desc, float showDuration);

    public void StartTimer(DateTime? startTime,Action<string,float> rewardCallback)
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] StartTimer");

        // A second call while running only logs and returns, so the first callback is kept.
        if (isRunningTimer)
        {
            ArchLogger.Error("[Lobby_WaitingBonus] StartTimer : already running timer / isRunningTimer =  {0}", isRunningTimer);
            return;
        }
        this.rewardCallback = rewardCallback;
        isRunningTimer = true;
        isDoingRequest = false;
        bonusCount = 0;      
    
        RepeatingTime();
    }

    /// <summary>
    /// 재시도시의 타이머 갱신.
    /// </summary>
    private void RepeatingTime()
    {
        // Sets the wait baseline to now and starts the one-second check. With a zero delay, the
        // first check runs at once.
        currentIntervalTime = TimeSpan.MinValue;//default value
        lastRewardTime = DateTime.Now;
        InvokeRepeating("CheckBonusTime", 0f, Check_Interval);
    }

    public void StopTimer()
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] StopTimer");
        CancelInvoke("CheckBonusTime");
        CloseButton();
        isRunningTimer = false;      
        close();
    }

    public void CheckBonusTime()
    {
        currentIntervalTime = DateTime.Now - lastRewardTime;

        // For example, 61 seconds after StartTimer with bonusCount 0, the request goes out. If it
        // fails, the count stays 0 and the next tick retries. While a request is pending,
        // isDoingRequest makes repeat calls return at once. Once a bonus was given, 60 seconds
        // after it the button is shown instead.
        if( bonusCount == 0 && currentIntervalTime.TotalSeconds >= First_Bonus_Time)
        {
            ArchLogger.Debug("[Lobby_WaitingBonus] this.currentIntervalTime = {0}", currentIntervalTime.TotalSeconds);
            currentIntervalTime = TimeSpan.MinValue;
            OnClickBonusButton();
         }
        else if (currentIntervalTime.TotalSeconds >= First_Bonus_Time)
        {
            OpenButton();
        }
    }

    void OpenButton()
    {
        CancelInvoke("CheckBonusTime");
        ArchLogger.Debug("[Lobby_WaitingBonus] : OpenButton  / count = {0}", bonusCount);
        objButton.SetActive(true);
        objReward.SetActive(false);
        MovePosition(true);
    }

    void ShowReward(Goods goods)
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] : ShowReward  / count = {0}", bonusCount);

        rewardIcon.spriteName = goods.GetSpriteName();
        rewardIcon.MakePixelPerfect();//원래 사이즈로 사용해야 디자인 대로 사용.
        if (goods.goodsType == GoodsType.ASSET)
        {
            // Asset subtype strings are parsed into AssetType, and Enum.Parse throws on a name
            // that is not in the enum. Gem and gold icons are drawn at 45% after MakePixelPerfect;
            // all other icons stay at native size.
            switch ((AssetType)Enum.Parse(typeof(AssetType), goods.subType))
            {
                case AssetType.GEM:
                case AssetType.GOLD:
                    rewardIcon.transform.localScale = Vector3.one * 0.45f;
                    break;
                default:
                    rewardIcon.transform.localScale = Vector3.one;
                    break;
            }
        }
        else
        {
            rewardIcon.transform.localScale = Vector3.one;
        }

        string Congrats = LocalizationDB.Dynamic("{0}개 획득");
       
        // The localized text is a format string whose {0} receives the item name followed by the
        // amount.
        string desc = string.Format(Congrats, string.Format("{0} {1}", goods.GetName(), goods.amount));
        rewardDesc.text = desc;
        if (rewardCallback != null) rewardCallback(desc, Reward_Show_Duration);

        ///object Change
        objButton.SetActive(false);
        objReward.SetActive(true);

        // A coroutine cannot start on an inactive object, so the timed slide-up is skipped while
        // the panel is hidden.
        if (isActiveAndEnabled)
        {
            StartCoroutine("waitingClose");
        }
    }

    private void MovePosition(bool isMoveDown)
    {
        ArchLogger.Debug("[Lobby_WaitingBonus] : MovePosision  / isMoveDown = {0} ", isMoveDown);
        // Moving down goes to a fixed lobby point; moving up keeps the current x and goes to y
        // 527. Both use a 0.3-second overshooting ease that snaps to whole units.
        if (isMoveDown)
        {
            trans.DOLocalMove(new Vector2(Position_X_Lobby, Position_Y_Lobby_DownPoint), 0.3f, true).SetEase(Ease.OutBack, 3f);

        }
        else
        {
            trans.DOLocalMove(new Vector2(trans.localPosition.x, Position_Y_Lobby_StartingPoint), 0.3f, true).SetEase(Ease.InBack, 3f);

        }
    }

    IEnumerator waitingClose()
    {
        yield return new WaitForSeconds(Reward_Show_Duration);

        CloseButton();
    }

    private void CloseButton()
    {
        // StopTimer calls this before clearing isRunningTimer, so its slide-up still happens. A
        // waitingClose that finishes after the stop does nothing.
        if (!isRunningTimer)
        {
            ArchLogger.Debug("[Lobby_WaitingBonus] CloseButton : not working timer / isRunningTimer =  {0}", isRunningTimer);
            return;
        }
        ArchLogger.Debug("[Lobby_WaitingBonus] : CloseButton  / count = {0}", bonusCount);
        MovePosition(false);
    }

    public void OnClickBonusButton()
    {
        if (isDoingRequest == true) return;
        isDoingRequest = true;

        LobbyUIManager.inst.LoadingOn(null, 0.5f);
        // bonusCount tells the server which bonus this is, with 0 for the first.
        HttpRequest req = UserApi.rankWaitingRoom(Lobby.inst.user.PlayUser.userNum, bonusCount);
        RequestDelegate.request(req, (err, res) =>
        {
            LobbyUIManager.inst.LoadingOff();
            isDoingRequest = false;

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            // The count must rise before RepeatingTime, so that later checks see a bonus was given
            // and stop requesting. The user data is then replaced with the server's copy.
            bonusCount++;
            ShowReward(res.goods);
            RepeatingTime();
            Lobby.inst.user.Update(res.user);
            MovePosition(true);
        });
    }
}

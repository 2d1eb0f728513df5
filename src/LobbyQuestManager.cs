/*
 * Keeps the lobby's quest lists in memory and syncs them with the quest server. Refresh loads all
 * quests into questList, leaving out level-up and gem event entries, while Refresh_GemEvent loads
 * gem event quests into gemEventList by themselves; the list overload splits one given list into
 * both. clear, clear_GemEvent and clearAll send a claim request and swap the returned progress
 * into the matching list. They then raise OnUpdateQuest or OnUpdateGemEvent so views redraw, and
 * OnGetRewards carries any reward. Each request shows the lobby loading overlay and hides it first
 * thing in its callback.
 */
using System;
using System.Collections.Generic;
using Neptune.Http;
using BlackSurvival.Model;

public class LobbyQuestManager : MonoBehaviourInstance<LobbyQuestManager> {

	/// <summary>
	/// Ordinary quests. This is null until a load arrives or after ResetQuestList.
	/// </summary>
	List<QuestProgress> questList;
	/// <summary>
	/// Gem event quests, kept apart from questList. This is null until loaded or after
	/// ResetGemEventList.
	/// </summary>
	List<QuestProgress> gemEventList;

	public event GetRewardsHandler OnGetRewards;
	/// <summary>
	/// In the shown code, expiredReward is true only for the bear point payout that comes with a
	/// full list refresh; claims pass false.
	/// </summary>
	public delegate void GetRewardsHandler(bool expiredReward, Goods rewards);

	public event UpdateQuestHandler OnUpdateQuest;
	public delegate void UpdateQuestHandler();
	public void UpdateQuest() {
		if (OnUpdateQuest != null) OnUpdateQuest();
	}

    public event UpdateQuestHandler OnUpdateGemEvent;
    public void UpdateGemEvent()
    {
        if (OnUpdateGemEvent != null) OnUpdateGemEvent();
    }

    public List<QuestProgress> questProgresses {
		get {return questList;}
	}

    public List<QuestProgress> gemEventProgress {
        get { return gemEventList; }
    }

	/// <summary>
	/// While the list is null, isRefershRequired reports true, so the next check reloads from the
	/// server.
	/// </summary>
	public void ResetQuestList() {
		questList = null;
	}

    public void ResetGemEventList()
    {
        gemEventList = null;
    }

    /// <summary>
    /// A reload is due when no quests are held or any held quest expires in under 60 seconds. For
    /// example, a quest due in 45 seconds, or one already past expiry (negative remaining time),
    /// makes this true.
    /// </summary>
    public bool isRefershRequired() {
		if (questProgresses == null || questProgresses.Count == 0) {
			return true;
		}

		return questProgresses.Exists((q) => {
			return (q.getExpireDtmInUTC().Subtract(DateTime.UtcNow).TotalSeconds) < 60; //1분 이내로 만료되는 퀘스트가 있다면 서버에 리프레쉬해 본다.
		});
	}
		
	/// <summary>
	/// With no quests of the type, both counts are 0, so this returns true. That includes the case
	/// where questList is null.
	/// </summary>
	public bool questComplete(QuestRenewalType renewalType) {
		return completeQuestCount(renewalType) >= totalQuestCount(renewalType);
	}

    public int totalQuestCount(QuestRenewalType renewalType)
    {
        if (questList == null)
        {
            return 0;
        }

        List<QuestProgress> progress = questList.FindAll(x => x.renewalType == renewalType);

        return progress.Count;
    }

    public int completeQuestCount(QuestRenewalType renewalType) {

		if (questList == null) {
			return 0;
		}

		List<QuestProgress> progress = questList.FindAll(x => x.renewalType == renewalType && x.IsComplete);

		if (progress == null) {
			return 0;
		}

		return progress.Count;
	}

    /// <summary>
    /// 받았거나, 수행, 미수행 리스트 업데이트.
    /// </summary>
	public void Refresh(Action<bool> callback) {
		LobbyUIManager.inst.LoadingOn(null, 0.5f);
		RequestDelegate.request(QuestApi.ListAll(), (err, res)=> {
			// The overlay is closed before the error check, so it goes away on success and failure
			// alike.
			LobbyUIManager.inst.LoadingOff();
			if (err != null) {
				ArchLogger.Error(err.message);
                if (callback != null) {
                    callback(false);
                }

				return;
			} 

			ArchLogger.DebugRed("QuestList Recv: {0}", res.progressList.Count);
			// Bear points paid out alongside the list are announced with expiredReward set to
			// true.
			if (res.rewardBearpoint > 0) {
				if (OnGetRewards != null) OnGetRewards(true, new Goods(GoodsType.ASSET, AssetType.BEARPOINT.ToString(), res.rewardBearpoint));
			}

			// The server list also holds level-up and gem event quests. They are filtered out
			// here, and gem event quests come from Refresh_GemEvent instead.
			questList = res.progressList.FindAll(x => x.renewalType != QuestRenewalType.LEVELUP && x.renewalType != QuestRenewalType.GEM_EVENT);

            // Listeners are notified before the callback runs, so views already show the new list
            // when the caller continues.
            UpdateQuest();

            if (callback != null)
            {
                callback(true);
            }
		});
	}

    /// <summary>
    /// 잼 이벤트 퀘스트는 별개로 관리
    /// </summary>
    public void Refresh_GemEvent(Action<bool> callback)
    {
        LobbyUIManager.inst.LoadingOn(null, 0.5f);
        RequestDelegate.request(QuestApi.GemEventList(), (err, res) => {
            LobbyUIManager.inst.LoadingOff();
            if (err != null)
            {
                ArchLogger.Error(err.message);
                if (callback != null)
                {
                    callback(false);
                }

                return;
            }

            ArchLogger.DebugRed("GemEvent Recv: {0}", res.progressList.Count);

            // Unlike Refresh, the response is stored without filtering.
            gemEventList = res.progressList;

            UpdateGemEvent();

            if (callback != null)
            {
                callback(true);
            }
        });
    }

    public void Refresh(List<QuestProgress> questList)
    {
        // The parameter shadows the field: this.questList is the stored list and questList is the
        // incoming one. Each entry lands in at most one of the two lists, and level-up entries
        // land in neither.
        this.questList = questList.FindAll(x => x.renewalType != QuestRenewalType.LEVELUP && x.renewalType != QuestRenewalType.GEM_EVENT);
        gemEventList = questList.FindAll(x => x.renewalType == QuestRenewalType.GEM_EVENT);

        UpdateQuest();

        UpdateGemEvent();
    }

    public void clear(QuestProgress questProgress) {
		LobbyUIManager.inst.LoadingOn(null, 0.5f);
		RequestDelegate.request(QuestApi.Clear(questProgress), (err, res)=> {
			LobbyUIManager.inst.LoadingOff();
			if (err != null) {
				ArchLogger.Error(err.message);
				// An already-claimed error means the local entry is stale, so it is removed and
				// views redraw. Any other error only logs.
				if (err.errorType == ErrorType.QUEST_ALREADY_REWARDED) {
					PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 보상을 받았습니다."));
					questList.RemoveAll(x=>x.questId == questProgress.questId);
                    UpdateQuest();
                }
				return;
			}

			// If the list was reset while the request was pending, the result is dropped and
			// OnGetRewards does not fire.
			if (questList == null) {
				ArchLogger.Error("[LobbyQuestManager] questList is null");
				return;
			}

			if (res.reward != null) {
				if (OnGetRewards != null) OnGetRewards(false, res.reward);
			}

			// Replacing by questId keeps one entry per quest. The server's updated progress is
			// appended, so that quest moves to the end of the list.
			questList.RemoveAll(x=>x.questId == res.progress.questId);
            questList.Add(res.progress);

            UpdateQuest();
        });
	}

    public void clear_GemEvent(QuestProgress questProgress)
    {
        LobbyUIManager.inst.LoadingOn(null, 0.5f);
        RequestDelegate.request(QuestApi.Clear(questProgress), (err, res) => {
            LobbyUIManager.inst.LoadingOff();
            if (err != null)
            {
                ArchLogger.Error(err.message);
                if (err.errorType == ErrorType.QUEST_ALREADY_REWARDED)
                {
                    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("이미 보상을 받았습니다."));
                    gemEventList.RemoveAll(x => x.questId == questProgress.questId);
                    UpdateGemEvent();
                }
                return;
            }

            if (gemEventList == null)
            {
                ArchLogger.Error("[LobbyQuestManager] gemEventList is null");
                return;
            }

            if (res.reward != null)
            {
                if (OnGetRewards != null) OnGetRewards(false, res.reward);
            }

            // Same replace-by-questId step as clear, applied to the gem event list.
            gemEventList.RemoveAll(x => x.questId == res.progress.questId);
            gemEventList.Add(res.progress);
            
            UpdateGemEvent();
            
        });
    }

    /// <summary>
    /// 만료되지 않은 잼 이벤트 퀘스트가 있는지
    /// </summary>
    public bool IsOnGemEvent()
    {
        if (gemEventList == null || gemEventList.Count == 0)
        {
            return false;
        }

        // An event counts as running while at least one of its quests has not expired.
        return gemEventList.Exists(x => !x.isExpired());
    }

    public void clearAll(QuestRenewalType renewalType) {
		LobbyUIManager.inst.LoadingOn(null, 0.5f);
		RequestDelegate.request(QuestApi.ClearAll(renewalType), (err, res) => {
			LobbyUIManager.inst.LoadingOff();
			// Unlike clear, errors here only log and get no already-claimed handling.
			if (err != null) {
				ArchLogger.Error(err.message);
				return;
			}
			if (res.rewardBearpoint > 0) {
				if (OnGetRewards != null) OnGetRewards(false, new Goods(GoodsType.ASSET, AssetType.BEARPOINT.ToString(), res.rewardBearpoint));
			}

			// Each returned progress replaces its entry by questId, as in clear.
			foreach(QuestProgress progress in res.progressList) {
				questList.RemoveAll(x=>x.questId == progress.questId);
				questList.Add(progress);
			}
            
            UpdateQuest();
        });
    }
}

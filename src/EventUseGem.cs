/*
 * Shows the gem-spending quest list in an NGUI wrap-content scroll view. While enabled it listens
 * to LobbyQuestManager: it rebuilds the list on gem-event updates and shows a reward popup when
 * rewards arrive. Refresh sorts the progress entries and turns on one pooled row per entry, up to
 * the pool size. It then sets a negative wrap index range so that rows are filled as the view
 * scrolls.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventUseGem : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIWrapContent wrapContent;
    public LobbyQuestItem[] eventItems;

    private List<QuestProgress> eventProgress;

    private void Awake()
    {
        eventProgress = new List<QuestProgress>();
    }

    private void OnEnable()
    {
        if (MonoBehaviourInstance<LobbyQuestManager>.inst != null)
        {
            // These handlers are removed again in OnDisable, so they only fire while the panel is
            // shown.
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnUpdateGemEvent += Refresh;
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnGetRewards += ReceiveReward;
        }

        Refresh();
    }

    private void OnDisable()
    {
        if (MonoBehaviourInstance<LobbyQuestManager>.inst != null)
        {
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnUpdateGemEvent -= Refresh;
            MonoBehaviourInstance<LobbyQuestManager>.inst.OnGetRewards -= ReceiveReward;
        }
    }

    public void Refresh()
    {
        Clear();

        eventProgress = MonoBehaviourInstance<LobbyQuestManager>.inst?.gemEventProgress;
        if (eventProgress != null)
        {
            eventProgress.Sort(ProgressCompare);
        }

        // With no entries, or no quest manager, the wrap content stays hidden from Clear and only
        // the scroll position is reset.
        if (eventProgress == null || eventProgress.Count <= 0)
        {
            scrollView.ResetPosition();
            return;
        }

        wrapContent.gameObject.SetActive(true);
        // The wrap content hands out negative real indices, so Abs turns -2 into entry 2. Indices
        // beyond the list leave the row unchanged.
        wrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex) =>
        {
            int i = Mathf.Abs(realIndex);

            if (i >= eventProgress.Count)
                return;

            LobbyQuestItem item = go.GetComponent<LobbyQuestItem>();

            item.update(eventProgress[i]);
        };

        for (int i = 0; i < eventItems.Length; i++)
        {
            if (i < eventProgress.Count)
            {
                eventItems[i].gameObject.SetActive(true);
            }
            else
            {
                eventItems[i].gameObject.SetActive(false);
            }
        }

        // Scrolling runs from 0 down to -(Count-1). Five entries give minIndex -4 and maxIndex 0,
        // while a single entry gives minIndex 0 and maxIndex 1.
        wrapContent.minIndex = eventProgress.Count - 1 > 0 ? -eventProgress.Count + 1 : 0;
        wrapContent.maxIndex = (wrapContent.minIndex == 0) ? 1 : 0;
        wrapContent.SortBasedOnScrollMovement();
        scrollView.ResetPosition();
    }

    private void Clear()
    {
        wrapContent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sorts ascending by GetCompareFactor, with questId breaking ties so that equal factors still
    /// get a fixed order.
    /// </summary>
    private int ProgressCompare(QuestProgress progress1, QuestProgress progress2)
    {
        int sort = progress1.GetCompareFactor().CompareTo(progress2.GetCompareFactor());

        if (sort == 0)
            return progress1.questId.CompareTo(progress2.questId);

        return sort;
    }

    /// <summary>
    /// A null reward shows no popup.
    /// </summary>
    private void ReceiveReward(bool expired, BlackSurvival.Model.Goods reward)
    {
        if (reward == null)
        {
            return;
        }

        string desc = Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 보상으로 받았습니다", reward.GetNameWithAmount()));

        PopUpControl.inst.RewardPopup(string.Empty, desc, reward.GetSpriteAtlas(), reward.GetSpriteName());
    }
}

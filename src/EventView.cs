/*
 * Event pop-up that holds one tab and panel per unexpired attendance record, plus a gem-event tab
 * when LobbyQuestManager reports an active gem event. The first open builds these entries and
 * queues every record checked in just now. It then chains reward popups, and each popup's closing
 * callback animates its panel and opens the next popup. Later opens hide expired entries and pick
 * which tab to show; closing either opens the promotion notice or reports unclaimed bear points.
 * Tabs switch panels by event name through SetActiveEventList, and all attendance entries share
 * one name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlackSurvival.Model;
using UnityEngine;

public class EventView : BigPopUpView
{
    public enum LobbyEventType
    {
        NONE,
        CHECK,
        QUEST,
    }

    /// <summary>
    /// Pairs a tab button with its panel. eventId is the attendance event id, or 0 for the gem
    /// event.
    /// </summary>
    public class EventEntry
    {
        public bool startSelect;
        public int eventId;
        public string eventName;
        public ArchBigPopupTabButton tab;
        public GameObject gameObject;
        public LobbyEventType eventType;
        
        public EventEntry(int eventId, string eventName, ArchBigPopupTabButton tab, GameObject gameObject, LobbyEventType eventType)
        {
            this.eventId = eventId;
            this.eventName = eventName;
            this.tab = tab;
            this.gameObject = gameObject;
            this.eventType = eventType;

            startSelect = false;
        }

        /// <summary>
        /// Toggles both the tab and the panel, skipping whichever is null.
        /// </summary>
        public void SetActive(bool active)
        {
            if (tab != null)
            {
                tab.gameObject.SetActive(active);
            }

            if (gameObject != null)
            {
                gameObject.SetActive(active);
            }
        }
    }

    public MailIcon mailIcon;

    public Transform tabTable;
    public Transform eventTable;
    /// <summary>
    /// Turned off after the first open on both paths, whether or not rewards are pending.
    /// </summary>
    public UnityEngine.BoxCollider2D col;

    private const string ATTENDANCE_EVENT = "AttendanceEvent";
    private const string GEM_EVENT = "GemEvent";

    /// <summary>
    /// Filled in creation order: attendance entries first, then the gem entry.
    /// </summary>
    private List<EventEntry> eventList = new List<EventEntry>();

    private bool isInitialized = false;

    /// <summary>
    /// Parallel queues that are dequeued together. Each index is the entry's position in eventList,
    /// which holds because attendance entries are added first and in the same order.
    /// </summary>
    private Queue<AttendanceEventRecord> rewardList = new Queue<AttendanceEventRecord>();
    private Queue<int> rewardIndexList = new Queue<int>();

    /// <summary>
    /// Set from outside this class. When true, closing opens the promotion notice instead of the
    /// bear point message.
    /// </summary>
    public bool IsOpenNoticeAfterClose { get; set; }

    private void Awake()
    {
        isInitialized = false;
    }

    protected override void OnOpen()
    {
        // Entries are built only once per view; later opens only update visibility and the
        // selected tab.
        if (!isInitialized)
        {
            isInitialized = true;

            // Init runs this callback only if it created at least one entry.
            Init(() =>
            {
                // Pending rewards take priority, and the attendance panel is shown under the popup
                // chain.
                if (0 < rewardList.Count)
                {
                    mailIcon.setMailIcon(true);
                    CheckReward();

                    SetActiveEventList(ATTENDANCE_EVENT);
                }
                else
                {
                    col.enabled = false;
                    IsOpenNoticeAfterClose = false;

                    // Without pending rewards, the gem tab is preferred when it exists.
                    if (eventList.Exists(x => x.eventName.Equals(GEM_EVENT)))
                    {
                        SetActiveEventList(GEM_EVENT);
                    }
                    else
                    {
                        SetActiveEventList(ATTENDANCE_EVENT);
                    }
                }
            });
        }
        else
        {
            if (Lobby.inst != null && Lobby.inst.lobby.AttendanceEventRecords != null)
            {
                string nextEvent = string.Empty;

                // Expired records hide their entry. While rewards are still queued, the last
                // unexpired matching record decides which tab opens.
                foreach (AttendanceEventRecord record in Lobby.inst.lobby.AttendanceEventRecords)
                {
                    EventEntry findElement
                        = eventList.Find(x => (x.eventType == LobbyEventType.CHECK) && (x.eventId == record.eventId));

                    if (findElement != null)
                    {
                        if (record.isExpired())
                        {
                            findElement.SetActive(false);
                        }
                        else
                        {
                            if (rewardList != null && rewardList.Count > 0)
                            {
                                nextEvent = findElement.eventName;
                                continue;
                            }
                        }
                    }
                }

                // With no pending reward the gem tab is chosen.
                if (string.IsNullOrEmpty(nextEvent))
                {
                    SetActiveEventList(GEM_EVENT);
                }
                else
                {
                    SetActiveEventList(nextEvent);
                }
            }

            // A missing or ended gem event hides its entry and overrides the choice above with the
            // attendance tab.
            if (MonoBehaviourInstance<LobbyQuestManager>.inst.gemEventProgress == null ||
                MonoBehaviourInstance<LobbyQuestManager>.inst.IsOnGemEvent() == false)
            {
                EventEntry findElement = eventList.Find(x => x.eventName.Equals(GEM_EVENT));

                if (findElement != null)
                {
                    findElement.SetActive(false);
                }

                SetActiveEventList(ATTENDANCE_EVENT);
            }
        }
    }

    protected override void OnClose()
    {
        // The flag is reset before opening, so the notice shows once per request.
        if (IsOpenNoticeAfterClose)
        {
            IsOpenNoticeAfterClose = false;
            OpenNotice();
        }
        else
        {
            // Unclaimed bear points are announced once, then zeroed so the next close does not
            // repeat them.
            if (Lobby.inst.lobby.lastRewardBP > 0)
            {
                Goods bp = new Goods(GoodsType.ASSET, BlackSurvival.Model.AssetType.BEARPOINT.ToString(), Lobby.inst.lobby.lastRewardBP); //베어 포인트

                string desc = Korean.ReplaceJosa(LocalizationDB.StringFormat("미수령 보상 {0} {1}개를 획득했습니다.", LocalizationDB.Dynamic("베어포인트"), bp.amount));
                PopUpControl.inst.RewardPopup(string.Empty, desc, bp.GetSpriteAtlas(), bp.GetSpriteName());

                Lobby.inst.lobby.lastRewardBP = 0;
            }
        }

        // Closing always selects the gem tab. If no gem entry exists, no entry matches and every
        // panel is hidden.
        SetActiveEventList(GEM_EVENT);
    }

    /// <summary>
    /// Refreshes gem-event progress through LobbyQuestManager and passes its success flag on;
    /// without a manager it reports false.
    /// </summary>
    public override void RequestData(Action<bool> callback)
    {
        if (MonoBehaviourInstance<LobbyQuestManager>.inst != null)
        {
            MonoBehaviourInstance<LobbyQuestManager>.inst.Refresh_GemEvent((success) =>
            {
                callback(success);
            });
        }
        else
        {
            callback(false);
        }
    }

    private void Init(Action callback = null)
    {
        // Counts the entries created; zero means there is nothing to show.
        int index = 0;

        if (Lobby.inst != null && Lobby.inst.lobby.AttendanceEventRecords != null)
        {
            foreach (AttendanceEventRecord record in Lobby.inst.lobby.AttendanceEventRecords)
            {
                if (record.isExpired())
                {
                    continue;
                }

                eventList.Add(CreateEventItem(record));

                // Records checked in just now get a reward popup, queued together with their entry
                // position.
                if(record.isActivatedNow)
                {
                    rewardList.Enqueue(record);
                    rewardIndexList.Enqueue(index);
                }
                index++;
            }
        }

        if (MonoBehaviourInstance<LobbyQuestManager>.inst.gemEventProgress != null &&
            MonoBehaviourInstance<LobbyQuestManager>.inst.IsOnGemEvent())
        {
            eventList.Add(CreateGemEventItem());
            index++;
        }

        // With no entries, the tab table is not repositioned and the callback is skipped.
        if (index == 0)
        {
            return;
        }

        tabTable.GetComponent<UITable>().Reposition();

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The collider is turned off before the popup chain starts.
    /// </summary>
    private void CheckReward()
    {
        col.enabled = false;
        ShowRewardsPopup();
    }

    /// <summary>
    /// Shows one queued reward per call and calls itself again from the popup's close callback.
    /// Popups therefore appear one after another until both queues are empty.
    /// </summary>
    private void ShowRewardsPopup()
    {
        if (rewardList == null)
        {
            ArchLogger.Error("[EventView.ShowRewardsPopup] rewardList is null");
            return;
        }

        if (0 < rewardList.Count)
        {
            AttendanceEventRecord currentRecord = rewardList.Dequeue();
            int index = rewardIndexList.Dequeue();
            AttendanceEvent attendanceEvent = GameDB.attendanceEvent.Find(currentRecord.eventId);
            // The reward for the check-in just made is keyed by the current attendance count.
            Goods goods = null;
            attendanceEvent?.rewards.TryGetValue(currentRecord.attendanceCount, out goods);

            // An event or count without a reward shows no popup; the chain goes on with the next.
            if (goods == null)
            {
                ArchLogger.Error("[EventView.ShowRewardsPopup] goods is null");
                ShowRewardsPopup();
                return;
            }

            // Supply boxes draw from the item atlas; all other goods use the UI atlas.
            ImageAtlasType rewardType = goods.goodsType == GoodsType.SUPPLY_BOX ? ImageAtlasType.ITEM : ImageAtlasType.UI;
            string key = string.Format("AttendanceEvent/Name/{0}", currentRecord.eventId);

            PopUpControl.inst.AttendanceEventPopup(
                LocalizationDB.Dynamic(key),
                goods.GetNameWithAmount(),
                LocalizationDB.Dynamic("우편함으로 아이템을 보냈습니다."),
                rewardType,
                goods.GetSpriteAtlas(),
                goods.GetSpriteName(),
                delegate ()
                {
                    // Only event id 1 gets the delayed completion animation, and only while its
                    // panel is active.
                    switch (currentRecord.eventId)
                    {
                        case 1:
                            if (eventList[index] != null
                                && eventList[index].gameObject.activeSelf == true)
                            {
                                StartCoroutine(
                                    eventList[index]
                                    .gameObject.GetComponent<EventAttendanceTypeA>().SetComplete(true, 0.5f)
                                );
                            }
                            break;
                    }

                    ShowRewardsPopup();
                }
            );
        }
    }

    /// <summary>
    /// Builds a tab and an attendance panel for the record. The panel is initialized at once, so
    /// its tiles exist before any reward popup animates them.
    /// </summary>
    private EventEntry CreateEventItem(AttendanceEventRecord attendanceEventRecord)
    {
        string eventTextId = string.Format("AttendanceEvent/Name/{0}", attendanceEventRecord.eventId);

        string text = LocalizationDB.Dynamic(eventTextId);

        ArchBigPopupTabButton tab = CreateTab(ATTENDANCE_EVENT, text);

        GameObject go = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/EventAttendanceTypeA"));
        go.transform.SetParent(eventTable);
        go.transform.localPosition = Vector2.one;
        go.transform.localScale = Vector2.one;

        EventAttendanceTypeA eventAttendanceTypeA = go.GetComponent<EventAttendanceTypeA>();
        eventAttendanceTypeA.Init(attendanceEventRecord);

        return new EventEntry(attendanceEventRecord.eventId, ATTENDANCE_EVENT, tab, go, LobbyEventType.CHECK);
    }

    private EventEntry CreateGemEventItem()
    {
        ArchBigPopupTabButton tab = CreateTab(GEM_EVENT, LocalizationDB.Dynamic("보석 소모 이벤트"));

        GameObject go = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/EventUseGem"));
        go.transform.SetParent(eventTable);
        go.transform.localPosition = Vector2.one;
        go.transform.localScale = Vector2.one;

        return new EventEntry(0, GEM_EVENT, tab, go, LobbyEventType.QUEST);
    }

    /// <summary>
    /// Every tab joins the "event" button group. The click callback captures eventName, so clicking
    /// any attendance tab selects every entry with that shared name.
    /// </summary>
    private ArchBigPopupTabButton CreateTab(string eventName, string button_label)
    {
        var obj = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/TabItem"));
        obj.transform.SetParent(tabTable);
        obj.transform.localPosition = Vector2.one;
        obj.transform.localScale = Vector2.one;

        var tabButton = obj.GetComponent<ArchBigPopupTabButton>();
        tabButton.groupName = "event";
        tabButton.SetLabel(button_label);
        tabButton.PushButton();

        tabButton.SetClickCallback(new EventDelegate(() =>
        {
            SetActiveEventList(eventName);
        }));

        return tabButton;
    }

    /// <summary>
    /// Shows only the panels whose eventName equals text and pushes their tabs. Tabs themselves are
    /// not hidden here, only panels.
    /// </summary>
    private void SetActiveEventList(string text)
    {
        foreach (EventEntry eventEntry in eventList)
        {
            bool isMatched = (eventEntry.eventName == text);

            eventEntry.gameObject.SetActive(isMatched);

            if (isMatched)
            {
                eventEntry.tab.PushButton();
            }
        }
    }

    /// <summary>
    /// Promotion notices are fetched once and cached on the lobby. A loading overlay covers the
    /// request, and on error the notice is not shown.
    /// </summary>
    private void OpenNotice()
    {
        if (Lobby.inst.lobby.PromotionNotice == null)
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);

            RequestDelegate.request(NoticeApi.notice(NoticeType.PROMOTION, LocalizationDB.language), false, (err, res) =>
            {
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

                if (err != null)
                {
                    ArchLogger.Error("[Lobby_Contianer_Main.OnClickNotice] error");
                    return;
                }

                Lobby.inst.lobby.PromotionNotice = res.notices;
                ShowNotice();
            });
        }
        else
        {
            ShowNotice();
        }
    }

    /// <summary>
    /// Logs the screen view and keeps only promotion-type notices. The notice panel opens only when
    /// at least one remains.
    /// </summary>
    private void ShowNotice()
    {
        Singleton<EventLogger>.inst.LogScreen("LOBBY_PROMOTION");

        if (Lobby.inst.lobby.PromotionNotice != null && Lobby.inst.lobby.PromotionNotice.Count > 0)
        {
            Lobby_Panel<Lobby_Notice>.inst.promotions =
                Lobby.inst.lobby.PromotionNotice.FindAll(x =>
                {
                    return x.type == NoticeType.PROMOTION;
                });

            if (Lobby_Panel<Lobby_Notice>.inst.promotions != null &&
                Lobby_Panel<Lobby_Notice>.inst.promotions.Count > 0)
            {
                Lobby_Panel<Lobby_Notice>.inst.open();
            }
        }
    }
}

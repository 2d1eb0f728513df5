/*
 * Builds one attendance-event panel from an AttendanceEventRecord. Init reads the event's reward
 * table from GameDB and spawns a tile for each reward except the final one, which fills the fixed
 * lastItem. It then writes the expiry label, the description and the reset countdown. A check-in
 * made just now is not shown as complete at once: Init puts a glow on that tile instead, and
 * EventView later runs the SetComplete coroutine to mark it with a scale tween. OnDisable
 * reapplies the completed state and hides the glow, using the isActivatedNow flag that Init clears
 * once it has handled the fresh check-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class EventAttendanceTypeA : MonoBehaviour
{
    /// <summary>
    /// Glow that Init creates on the tile of a fresh check-in; it stays null otherwise.
    /// </summary>
    private GameObject effect;

    public Transform itemTable;
    public UILabel priod;
    public UILabel desc;
    public ExpiredTimeLabel resetTimer;

    /// <summary>
    /// Tiles spawned for every reward but the final one; they are searched by Count to find the
    /// current check-in's tile.
    /// </summary>
    public List<AttendanceItem> itemList = new List<AttendanceItem>();

    private AttendanceEventRecord attendanceEventRecord;

    /// <summary>
    /// Fixed tile for the final reward. It is never added to itemList, so lookups that miss
    /// itemList fall back to it.
    /// </summary>
    public AttendanceItem lastItem;
    private bool isActivatedNow;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        SetResetTimer();
    }

    private void OnDisable()
    {
        // Before Init has kept a record there is nothing to reapply.
        if (attendanceEventRecord == null)
        {
            return;
        }

        // Reapplies the current tile's state from isActivatedNow: once Init has cleared the flag,
        // the tile ends up complete even if the delayed SetComplete coroutine never ran.
        AttendanceItem findItem = itemList.Find(x => x.Count == attendanceEventRecord.attendanceCount);
        if (findItem != null)
        {
            findItem.SetComplete(!isActivatedNow);
        }

        if (effect != null)
        {
            effect.SetActive(isActivatedNow);
        }

        AttendanceEvent eventInfo = GameDB.attendanceEvent.Find(attendanceEventRecord.eventId);

        // The final reward lives in lastItem rather than itemList, so it needs the same treatment
        // separately; a record whose event has no reward table has none.
        if (eventInfo != null && attendanceEventRecord.attendanceCount == eventInfo.rewards.Count)
        {
            lastItem.SetComplete(!isActivatedNow);
        }
    }

    public void Init(AttendanceEventRecord attendanceEventRecord)
    {
        if (attendanceEventRecord == null)
        {
            ArchLogger.Error("[EventAttendanceTypeA.Init] attendanceEventRecord is null");
            return;
        }

        this.attendanceEventRecord = attendanceEventRecord;

        // Copied so that Init can clear it after handling the fresh check-in without touching the
        // record.
        isActivatedNow = attendanceEventRecord.isActivatedNow;

        AttendanceEvent eventInfo = GameDB.attendanceEvent.Find(this.attendanceEventRecord.eventId);

        if (eventInfo == null)
        {
            ArchLogger.Error("[EventAttendanceTypeA.Init] attendanceEvent is null");
            return;
        }

        foreach (KeyValuePair<int, Goods> item in eventInfo.rewards)
        {
            // Keys are check-in numbers. With attendanceCount 3, keys 1 and 2 count as done, and
            // key 3 is settled after the loop depending on whether it was just earned.
            bool isComplete = (item.Key < attendanceEventRecord.attendanceCount);

            // The reward whose key equals the table size (for example key 7 of seven entries) is
            // the final one. It goes to lastItem with a skin texture instead of a spawned tile.
            if (item.Key == eventInfo.rewards.Count)
            {
                lastItem.Init(
                        item.Key,
                        LocalizationDB.StringFormat("{0}회차 보상", item.Key.ToString()),
                        item.Value.GetName(),
                        string.Empty
                    );

                lastItem.SetItemTexture(GameDB.character.GetSkinTexture(item.Value.GetIntSubType()));
                lastItem.SetComplete(isComplete);
            }
            else
            {
                itemList.Add(CreateAttendanceItem(itemTable, item.Key, item.Value, isComplete));
            }
        }

        DateTime expireDtm = this.attendanceEventRecord.expireDtm;
        // Year plus zero-padded month and day, so month 3 and day 5 appear as 03 and 05.
        string expireDtmFormat = string.Format("{0}.{1:00}.{2:00}", expireDtm.Year, expireDtm.Month, expireDtm.Day);
        priod.text = string.Format("{0} : {1}", LocalizationDB.Dynamic("만료일"), expireDtmFormat);

        AttendanceItem findItem = itemList.Find(x => x.Count == attendanceEventRecord.attendanceCount);

        // No spawned tile matches when the current count points at the final reward.
        if (findItem == null)
        {
            if (attendanceEventRecord.attendanceCount == eventInfo.rewards.Count)
            {
                // A fresh final check-in stays incomplete here so that its completion can be
                // animated later; an older one is marked done now.
                if (isActivatedNow)
                {
                    isActivatedNow = false;
                }
                else
                {
                    lastItem.SetComplete(true);
                }
            }
        }
        else
        {
            // A fresh check-in gets the glow and stays incomplete until the SetComplete coroutine
            // runs; an older one is marked done straight away.
            if (isActivatedNow)
            {
                isActivatedNow = false;
                effect = CreateEffect(findItem.transform);
            }
            else
            {
                findItem.SetComplete(true);
            }
        }

        string key = string.Format("AttendanceEvent/Desc/{0}", this.attendanceEventRecord.eventId);
        desc.text = LocalizationDB.Dynamic(key);

        SetResetTimer();
    }

    private AttendanceItem CreateAttendanceItem(Transform parent, int day, Goods goods, bool isCompleted)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/AttendanceItem"));
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        AttendanceItem item = go.GetComponent<AttendanceItem>();

        // Goods types not listed here get no labels or image; only the completion state below is
        // applied to them.
        switch (goods.goodsType)
        {
            case GoodsType.POTENTIAL_SKILL:
            case GoodsType.BOOSTER:
            case GoodsType.BOOSTER_DURATION:
            case GoodsType.SUPPLY_BOX:
            case GoodsType.TICKET:
            case GoodsType.ASSET:
            item.Init(
                day,
                LocalizationDB.StringFormat("{0}회차", day.ToString()),
                string.Format(goods.GetAmountFmt(), goods.amount),
                goods.GetName()
            );
            item.SetItemSprite(goods.GetSpriteAtlas(), goods.GetSpriteName());
            break;
            case GoodsType.CHARACTER:
            item.Init(
                day,
                LocalizationDB.StringFormat("{0}회차", day.ToString()),
                goods.GetName(), 
                string.Empty
                );
            // Characters show an event texture of their default skin rather than an atlas sprite.
            int skinType = GameDB.character.GetDefaultSkinType(goods.GetIntSubType());
            item.SetItemTexture(GameDB.character.GetEventStatTexture(skinType));
            break;
        }

        item.SetComplete(isCompleted);

        return item;
    }

    private GameObject CreateEffect(Transform parent)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Effect/UI_Effect/ui_backlight_blue"));
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        return go;
    }

    /// <summary>
    /// Counts down to tomorrow's midnight shifted by the offset hours from ApiConstants; an offset
    /// of 9 targets 09:00 on tomorrow's local date.
    /// </summary>
    private void SetResetTimer()
    {
        DateTime secondDayMidNight = DateTime.Today.AddDays(1).AddHours(ApiConstants.GetTimeZoneOffsetHour());
        resetTimer.setDateTime(secondDayMidNight, null);
    }

    /// <summary>
    /// Waits waitForSec seconds, then sets and tweens the tile for the current check-in. It falls
    /// back to lastItem when no spawned tile has that count.
    /// </summary>
    public IEnumerator SetComplete(bool value, float waitForSec)
    {
        yield return new WaitForSeconds(waitForSec);

        AttendanceItem currentItem = itemList.Find(x => x.Count == attendanceEventRecord.attendanceCount);

        if (currentItem == null)
        {
            lastItem.SetComplete(value);
            lastItem.PlayTweenScale();
        }
        else
        {
            currentItem.SetComplete(value);
            currentItem.PlayTweenScale();
        }
    }
}

/*
 * Quests: QuestProgress is the player's state of one quest as the server sends it (server-time
 * expiry, count, cleared/rewarded flags); QuestData is its row in the quest table (text, goal,
 * reward), and QuestTable (GameDB.quest) finds rows and builds the progress label.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

public enum QuestRenewalType { DAILY, WEEKLY, LEVELUP, GEM_EVENT }

public class QuestProgress
{
    public long questProgressId;
    public int questId;
    public QuestRenewalType renewalType;
    public int count;
    public bool cleared;
    public bool rewarded;
    /// <summary>Expiry in the server's clock zone.</summary>
    public DateTime expireDtm;

    public DateTime getExpireDtmInUTC()
    {
        return this.expireDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
    }

    public bool isExpired()
    {
        return this.getExpireDtmInUTC() <= DateTime.UtcNow;
    }

    public bool IsComplete
    {
        get { return this.cleared; }
    }

    /// <summary>Sort rank: claimable 0, in progress 1, rewarded 2, expired 3.</summary>
    public int GetCompareFactor()
    {
        if (this.isExpired())
        {
            return 3;
        }
        return this.rewarded ? 2 : this.cleared ? 0 : 1;
    }
}

public class QuestData
{
    public int questId;
    public QuestRenewalType renewalType;
    /// <summary>Quest text; {0} is the goal count.</summary>
    public string text;
    public int goal;
    public Goods rewardGoods;

    public Goods reward
    {
        get { return this.rewardGoods; }
    }

    public string getQuestTypeTitle()
    {
        switch (this.renewalType)
        {
            case QuestRenewalType.DAILY: return LocalizationDB.Dynamic("일일 퀘스트");
            case QuestRenewalType.WEEKLY: return LocalizationDB.Dynamic("주간 퀘스트");
            case QuestRenewalType.GEM_EVENT: return LocalizationDB.Dynamic("이벤트 퀘스트");
            default: return LocalizationDB.Dynamic("레벨업 퀘스트");
        }
    }
}

public class QuestTable : List<QuestData>
{
    public QuestData Find(int questId)
    {
        return this.Find(x => x.questId == questId);
    }

    /// <summary>e.g. "Win {0} games" with goal 3 and count 1 gives "Win 3 games (1/3)".</summary>
    public string getQuestProgressLabel(QuestProgress progress)
    {
        QuestData data = this.Find(progress.questId);
        return string.Format("{0} ({1}/{2})", LocalizationDB.StringFormat(data.text, data.goal), Math.Min(progress.count, data.goal), data.goal);
    }
}

/// <summary>
/// Expiry countdown for a quest that turns its time text red once little time is left, with the
/// threshold chosen by the quest's renewal type.
/// </summary>
public class Quest_ExpiredTimeLabel : ExpiredTimeLabel
{
    public QuestRenewalType RenewalType { set; get; }
    protected override void _Awake()
    {
        // Turns off the inherited isUpdateTimeColor setting; color here comes from the markup
        // added in ConvertTime.
        isUpdateTimeColor = false;
    }

    private const int DAILY_CHANGE_COLOR_MINUTES = 361; // 일일: 6시간 + 1분부터 컬러 변경
    private const int WEEKLY_CHANGE_COLOR_MINUTES = 1441; //주간: 1일 + 1분부터 컬러 변경
    protected override void ConvertTime(string time, out string outTime)
    {
        // Text is wrapped in NGUI red color markup at or under 361 minutes for daily quests and
        // 1441 for weekly. For example, 361 minutes left on a daily quest shows red, while 362
        // shows plain. Other renewal types never turn red.
        if ((RenewalType == QuestRenewalType.DAILY && remain_time.TotalMinutes <= DAILY_CHANGE_COLOR_MINUTES)
            || (RenewalType == QuestRenewalType.WEEKLY && remain_time.TotalMinutes <= WEEKLY_CHANGE_COLOR_MINUTES))
        {
            outTime = string.Format("[FF0000]{0}[-]",time);
            return;
        }

        outTime = time;
    }
}

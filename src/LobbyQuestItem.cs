/*
 * Displays one quest row. update takes a QuestProgress, looks up its QuestData, fills the reward
 * icon, title and labels, fits the icon into an 80 by 80 box and sets the claim button from the
 * quest's state. GEM_EVENT quests use their own styling, with the button hidden unless a reward
 * can be claimed. onButton sends a claim to the quest manager only for a cleared, unclaimed quest.
 */
using UnityEngine;

public class LobbyQuestItem : MonoBehaviour
{
    private Vector2 localSize;

    private UILabel quest_log;
    private ArchTweenButton button;
    private UILabel button_label;

    private QuestProgress questProgress;

    private UISprite boxSprite;
    private UILabel amountLabel;
    private UILabel summary;

    private GameObject newIcon;

    Color32 GRAY_COLOR = new Color32(142, 142, 142, 255);
    Color32 BLUE_COLOR = new Color32(119, 202, 255, 255);

    void Awake()
    {
        quest_log = GameUtil.Bind<UILabel>(transform, "TitleLabel");
        button = GameUtil.Bind<ArchTweenButton>(transform, "ConfirmButton");
        button_label = GameUtil.Bind<UILabel>(transform, "ConfirmButtonLabel");
        boxSprite = GameUtil.Bind<UISprite>(transform, "Icon");
        amountLabel = GameUtil.Bind<UILabel>(boxSprite.transform, "AmountLabel");
        summary = GameUtil.Bind<UILabel>(transform, "Summary");
        newIcon = boxSprite.transform.Find("newIcon").gameObject;
        // Target box for the reward icon; the icon's longer side is scaled to 80.
        localSize = Vector2.one * 80f;
    }

    public void update(QuestProgress progress)
    {
        // Stored before the data lookup, so IsSameQuest and IsCleared still work for a row hidden
        // for missing quest data.
        questProgress = progress;

        QuestData questData = GameDB.quest.Find(progress.questId);
        if (questData == null)
        {
            ArchLogger.Error(string.Format("퀘스트아이디가 {0}인 퀘스트데이터가 없습니다", progress.questId));
            this.gameObject.SetActive(false);
            return;
        }

        boxSprite.atlas = questData.rewardGoods.GetSpriteAtlas();
        boxSprite.spriteName = questData.rewardGoods.GetSpriteName();
        quest_log.text = GameDB.quest.getQuestProgressLabel(progress);
        amountLabel.text = questData.rewardGoods.GetNameWithAmount2Line();
        summary.text = questData.getQuestTypeTitle();

        boxSprite.MakePixelPerfect();
        // Example: a 160x100 icon after MakePixelPerfect gives a ratio of 80/160 = 0.5 and becomes
        // 80x50. A 60x120 icon gives 80/120 and becomes 40x80 after flooring. Square icons take
        // the height branch, and smaller icons are scaled up the same way.
        var ratio = boxSprite.localSize.x > boxSprite.localSize.y ? localSize.x / boxSprite.localSize.x : localSize.y / boxSprite.localSize.y;
        boxSprite.SetDimensions(Mathf.FloorToInt(boxSprite.localSize.x * ratio), Mathf.FloorToInt(boxSprite.localSize.y * ratio));

        // The button sprite is shown, the new icon hidden and the button disabled before each
        // refresh, so a reused row does not keep the previous quest's claim state.
        button.EnableSprite(true);
        newIcon.SetActive(false);
        button.isEnable(false);

        if (progress.renewalType == QuestRenewalType.GEM_EVENT)
            refreshStatus_GemEvent(progress);
        else
            refreshStatus(progress);
    }


    void refreshStatus(QuestProgress progress)
    {
        // The checks run in this order, so an expired quest shows as expired even if it was
        // cleared, and its button stays disabled.
        if (progress.isExpired())
        {
            button_label.effectColor = Color.black;
            button_label.text = LocalizationDB.Dynamic("만료");
        }
        else if (progress.rewarded)
        {
            button.EnableSprite(false);
            button_label.effectColor = Color.black;
            button_label.text = LocalizationDB.Dynamic("완료");
        }
        else if (progress.cleared)
        {
            newIcon.SetActive(true);
            button.isEnable(true);
            button_label.effectColor = GlobalConfig.ACTIVE_BUTTON_LABEL_COLOR;
            button_label.text = LocalizationDB.Dynamic("획득");
        }
        else
        {
            button_label.effectColor = Color.gray;
            button_label.text = LocalizationDB.Dynamic("미완료");
        }
    }

    void refreshStatus_GemEvent(QuestProgress progress)
    {
        // The button stays hidden and the label gray for every state except claimable, which alone
        // gets the white claim label.
        button.gameObject.SetActive(false);

        button_label.effectColor = Color.black;
        button_label.color = GRAY_COLOR;

        if (progress.isExpired())
        {
            button_label.text = LocalizationDB.Dynamic("만료");
        }
        else if (progress.rewarded)
        {
            button_label.text = LocalizationDB.Dynamic("완료");
        }
        else if (progress.cleared)
        {
            button.gameObject.SetActive(true);
            button.isEnable(true);
            button_label.color = Color.white;
            button_label.effectColor = GlobalConfig.ACTIVE_BUTTON_LABEL_COLOR;
            button_label.text = LocalizationDB.Dynamic("획득");
        }
        else
        {
            button_label.color = BLUE_COLOR;
            button_label.text = LocalizationDB.Dynamic("진행중");
        }
    }

    public void onButton()
    {
        // Only a cleared, unclaimed quest is sent to LobbyQuestManager: GEM_EVENT quests through
        // clear_GemEvent, all others through clear.
        if (questProgress.cleared && !questProgress.rewarded)
        {
            if (questProgress.renewalType == QuestRenewalType.GEM_EVENT)
                MonoBehaviourInstance<LobbyQuestManager>.inst.clear_GemEvent(questProgress);
            else
                MonoBehaviourInstance<LobbyQuestManager>.inst.clear(questProgress);
        }
    }

    public bool IsSameQuest(long questProgressId)
    {
        // Compares questProgressId, so update must have been called first.
        if (questProgress.questProgressId == questProgressId)
        {
            return true;
        }
        return false;
    }

    public bool IsCleared()
    {
        return questProgress.cleared;
    }
}

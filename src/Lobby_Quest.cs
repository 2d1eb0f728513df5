/// <summary>
/// Holds the quest item views for the lobby quest panel; initialize, run when the panel starts (after
/// its rows have woken), makes every quest update of LobbyQuestManager refresh the rows and draws the
/// current list, and refresh shows one row per quest.
/// </summary>
public class Lobby_Quest : Lobby_Panel<Lobby_Quest>
{
    public LobbyQuestItem[] items;

    protected override void OnStart() {
        initialize();
    }

    public void initialize() {
        for (int i = 0; i < items.Length; i++)
        {
        }
        LobbyQuestManager.inst.OnUpdateQuest += refresh;
        refresh();
    }

    public void refresh() {
        var quests = LobbyQuestManager.inst.questProgresses;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].gameObject.SetActive(quests != null && i < quests.Count);
            if (items[i].gameObject.activeSelf)
                items[i].update(quests[i]);
        }
    }

}

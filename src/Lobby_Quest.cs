/// <summary>
/// Holds the quest item views for the lobby quest panel; neither initialize nor refresh changes any
/// state.
/// </summary>
public class Lobby_Quest : Lobby_Panel<Lobby_Quest>
{
    public LobbyQuestItem[] items;

    public void initialize() {
        for (int i = 0; i < items.Length; i++)
        {
        }
    }

    public void refresh() {
    }

}

/*
 * Fills the trait tooltip's name and description from the current player's potential each time it
 * is enabled.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Lobby_WaitRoom_PotentialToolTip : MonoBehaviour {

    public UILabel tipName;
    public UILabel desc;

    void OnEnable()
    {
        tipName.text = Lobby.inst.user.PlayUser.potential.GetName();
        desc.text = Lobby.inst.user.PlayUser.potential.GetDesc();
    }
}

/*
 * Holds animation-event handlers for the small-card group: one hides the big card, the other
 * releases the card view's input block when the sequence ends.
 */
using UnityEngine;

public class SmallsCardAnimation : MonoBehaviour
{
    public GameObject bigCard;

    public void DisableBigCard()
    {
        this.bigCard.SetActive(false);
    }

    public void Finish()
    {
        Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>().SetBlock(false);
    }
}

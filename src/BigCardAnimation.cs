/*
 * Holds animation-event handlers for the big card: Ready blocks input on the card view, and Next
 * hides the big card, makes the small-card panel visible and plays its Unfold clip.
 */
using UnityEngine;

public class BigCardAnimation : MonoBehaviour
{
    public Animator unfoldCardAnimator;

    private const string UNFOLD_CLIP = "Unfold";

    public void Ready()
    {
        Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>().SetBlock(true);
    }

    public void Next()
    {
        this.gameObject.SetActive(false);
        this.unfoldCardAnimator.GetComponent<UIPanel>().alpha = 1f;
        this.unfoldCardAnimator.Play(BigCardAnimation.UNFOLD_CLIP);
    }
}

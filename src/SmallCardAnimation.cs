/*
 * Holds animation-event handlers for a small card that call back into the card view: Select blocks
 * input, and Exit shows the reward pop-up, but only in a single draw.
 */
using UnityEngine;

public class SmallCardAnimation : MonoBehaviour
{
    private Animator animator;
    private BearPointCardView view;

    private void Awake()
    {
        this.animator = this.gameObject.GetComponent<Animator>();
    }

    private void OnEnable()
    {
        // The view is looked up each time the card is enabled, so the handlers below always reach
        // the current pop-up instance.
        this.view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>();
    }

    public void Select()
    {
        this.view.SetBlock(true);
    }

    public void Exit()
    {
        if (this.view.CardKind == BearPointCard.CardKind.Once)
        {
            this.view.ShowRewardPopup();
        }
    }
}

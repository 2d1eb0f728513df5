/*
 * Shows one small card of the draw: Awake binds its reward image and label, SetCardBack fills them
 * from a Goods, and the card state from the base class decides whether the reward image is
 * visible. Reset clears the face and plays the Ready animation so the card can be used again.
 */
using BlackSurvival.Model;
using System;
using UnityEngine;

public class BearPointSmallCard : BearPointCard
{
    private Animator animator;
    [SerializeField]
    private ProductRenderer productImage;
    [SerializeField]
    private UILabel label;

    /// <summary>
    /// Set at the end of Awake; Reset does nothing before that, so it never touches fields that are
    /// not bound yet.
    /// </summary>
    private bool Initialize = false;

    protected override void Awake()
    {
        base.Awake();

        this.productImage = this.transform.Bind<ProductRenderer>("ProductItem");
        this.label = this.productImage.transform.Bind<UILabel>("Label");


        this.animator = this.GetComponent<Animator>();
        this.Initialize = true;
    }

    /// <summary>
    /// The reward image is opaque in state Back and fully transparent in state Front, so the reward
    /// is seen only on the flipped side.
    /// </summary>
    protected override void UpdateCardImage()
    {
        base.UpdateCardImage();

        switch (this.cardState)
        {
            case BearPointCard.CardState.Back:
                this.productImage.alpha = 1f;
                break;
            case BearPointCard.CardState.Front:
                this.productImage.alpha = 0f;
                break;
        }
    }

    public void Reset()
    {
        if(this.Initialize == false)
        {
            return;
        }

        this.productImage.Reset();
        this.label.text = String.Empty;
        this.animator.Play("Ready");
    }

    /// <summary>
    /// Fills the reward image and name with amount, then resizes the image to its new sprite.
    /// </summary>
    public void SetCardBack(Goods goods)
    {
        this.productImage.SetLobbyProductSprite(goods.GetSpriteAtlas(), goods.GetSpriteName());
        this.label.text = goods.GetNameWithAmount();
        this.productImage.AutoResize();
    }

    public BearPointCard.CardState GetCardState()
    {
        return this.cardState;
    }
}

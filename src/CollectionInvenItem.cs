/*
 * Renders one inventory entry as a cell with a name, an amount text and an icon scaled into the
 * box the icon widget had at Awake. Announce and lantern goods use a texture and all other goods
 * an atlas sprite; the unused widget is cleared. Clicks are passed to the parent inventory view,
 * which can mark the cell through setSelected.
 */
using BlackSurvival.Model;
using BlackSurvival.Resource;
using UnityEngine;

public class CollectionInvenItem : MonoBehaviour
{
    static private Color unselectedColor = new Color32(100, 100, 100, 255);
    private Vector2 localSize;

    private UILabel name;
    private UILabel expired;
    private UISprite spriteIcon;
    private UITexture textureIcon;
    private UIAtlas atlasPotential;
    private UIAtlas atlasItem;

    private LobbyCollectionViewInven parentView;
    private InvenGoods invenGoods;
    private UISprite selectedSprite;

    private ArchTweenButton tweenButton;
    private GameObject selected;

    void Awake()
    {
        selectedSprite = GetComponent<UISprite>();
        expired = GameUtil.Bind<UILabel>(transform, "ExpiredLabel");
        name = GameUtil.Bind<UILabel>(transform, "Name");
        spriteIcon = GameUtil.Bind<UISprite>(transform, "SpriteIcon");
        textureIcon = GameUtil.Bind<UITexture>(transform, "TextureIcon");
        // The sprite widget's design size, read once before any resizing, is the box that every
        // icon is fitted into.
        localSize = spriteIcon.localSize;

        tweenButton = GetComponent<ArchTweenButton>();
        selected = transform.Find("Selected").gameObject;
    }

    public void Init(LobbyCollectionViewInven parentView, InvenGoods invenGoods)
    {
        this.parentView = parentView;
        this.invenGoods = invenGoods;

        name.text = invenGoods.GetName();
        expired.text = invenGoods.GetAmountText();

        switch (invenGoods.goodsType)
        {
            case GoodsType.ANNOUNCE:
                // Texture goods clear the sprite name and sprite goods clear the texture, so only
                // one icon shows.
                spriteIcon.spriteName = string.Empty;
                AnnounceGoodsResource announceResource = invenGoods.ResourceMeta<AnnounceGoodsResource>();
                textureIcon.mainTexture = announceResource.GetThumTexture();
                TextureSetDimensions();
                break;
            case GoodsType.LANTERN:
                spriteIcon.spriteName = string.Empty;
                ThumbnailGoodsResource thumbnailResource = invenGoods.ResourceMeta<ThumbnailGoodsResource>();
                textureIcon.mainTexture = thumbnailResource.GetTexture();
                TextureSetDimensions();
                break;
            default:
                textureIcon.mainTexture = null;
                spriteIcon.atlas = invenGoods.GetSpriteAtlas();
                spriteIcon.spriteName = invenGoods.GetSpriteName();
                SpriteSetDimensions();
                break;
        }

        // Each Init starts the cell unselected.
        setSelected(false);
    }

    /// <summary>
    /// The icon is reset to native size, then scaled by the box width when it is wider than tall
    /// and by the box height otherwise, and reduced to 90%. A 200x50 sprite in a 100x100 box gives
    /// t = 0.5 and a size of 90x22 after flooring.
    /// </summary>
    void SpriteSetDimensions()
    {
        spriteIcon.MakePixelPerfect();

        float t = (spriteIcon.localSize.x > spriteIcon.localSize.y) ?
            (localSize.x / spriteIcon.localSize.x) : localSize.y / spriteIcon.localSize.y;

        spriteIcon.SetDimensions((int)Mathf.Floor(spriteIcon.localSize.x * t * 0.9f),
            (int)Mathf.Floor(spriteIcon.localSize.y * t * 0.9f));
    }

    /// <summary>
    /// Same fit as SpriteSetDimensions, applied to the texture icon.
    /// </summary>
    void TextureSetDimensions()
    {
        textureIcon.MakePixelPerfect();

        float t = (textureIcon.localSize.x > textureIcon.localSize.y) ?
            (localSize.x / textureIcon.localSize.x) : localSize.y / textureIcon.localSize.y;

        textureIcon.SetDimensions((int)Mathf.Floor(textureIcon.localSize.x * t * 0.9f),
            (int)Mathf.Floor(textureIcon.localSize.y * t * 0.9f));
    }

    /// <summary>
    /// Editor context-menu entry that binds both icons by path and refits them using the stored box
    /// size.
    /// </summary>
    [ContextMenu("pixelPerfect")]
    public void pixelPerfect()
    {
        spriteIcon = GameUtil.Bind<UISprite>(transform, "spriteIcon");
        textureIcon = GameUtil.Bind<UITexture>(transform, "TextureIcon");

        SpriteSetDimensions();
        TextureSetDimensions();
    }

    public void onClick()
    {
        parentView.onClickItem(this);
    }

    public InvenGoods InvenGoods { get { return invenGoods; } }

    /// <summary>
    /// Touches the Selected child only when its state actually changes.
    /// </summary>
    public void setSelected(bool selected)
    {
        if (this.selected.activeSelf != selected)
        {
            this.selected.SetActive(selected);
        }
    }
}

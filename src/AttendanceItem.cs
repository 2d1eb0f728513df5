/*
 * Shows one daily check-in slot: its texts, a reward image from either a texture or an atlas
 * sprite, a claimed marker and a scale tween. Count holds the value passed to Init for the caller
 * to read.
 */
using UnityEngine;

public class AttendanceItem : MonoBehaviour
{
    public UILabel title;
    public UILabel topDesc;
    public UILabel bottomDesc;

    public UISprite spriteItem;
    public UITexture textureItem;
    public GameObject complete;

    public TweenScale tweenScale;

    public int Count { get; set; }

    private void Awake()
    {
        
    }
    
    /// <summary>
    /// topDesc is optional and left blank when not given.
    /// </summary>
    public void Init(int count, string title, string bottomDesc, string topDesc = "")
    {
        this.Count = count;
        this.title.text = title;
        this.bottomDesc.text = bottomDesc;
        this.topDesc.text = topDesc;
    }

    /// <summary>
    /// Turns on the texture and turns off the sprite, so only one reward image shows.
    /// </summary>
    public void SetItemTexture(Texture itemTexture)
    {
        this.textureItem.enabled = true;
        this.spriteItem.enabled = false;

        this.textureItem.mainTexture = null;
        this.textureItem.mainTexture = itemTexture;
    }

    /// <summary>
    /// Turns on the sprite and turns off the texture, the reverse of SetItemTexture.
    /// </summary>
    public void SetItemSprite(UIAtlas atlas, string spriteName)
    {
        this.spriteItem.enabled = true;
        this.textureItem.enabled = false;

        this.spriteItem.atlas = atlas;
        this.spriteItem.spriteName = spriteName;
    }

    /// <summary>
    /// Shows or hides the claimed marker.
    /// </summary>
    public void SetComplete(bool isComplete)
    {
        this.complete.SetActive(isComplete);
    }

    public void PlayTweenScale()
    {
        this.tweenScale.PlayForward();
    }

}

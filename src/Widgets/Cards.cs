/*
 * Small lobby pieces that other views drive: BearPointCard (a draw card turned to its front or back
 * by the Ready and Finish clips' animation events), ProductRenderer (a goods icon), MasteryItem (one
 * weapon mastery slot), CharacterDeadMark (revival countdown) and SkinRenderer (a character's skin).
 */
using System;
using BlackSurvival.Model;
using UnityEngine;

public class BearPointCard : MonoBehaviour
{
    public enum CardState { Front, Back }
    public enum CardKind { NONE, Once, SixTimes }

    protected CardState cardState = CardState.Front;

    protected virtual void Awake()
    {
        cardState = CardState.Front;
    }

    /// Animation event: the card shows its front (Ready clip).
    public void ShowFront()
    {
        cardState = CardState.Front;
        UpdateCardImage();
    }

    /// Animation event: the card has turned to its reward side (Finish clip).
    public void ShowBack()
    {
        cardState = CardState.Back;
        UpdateCardImage();
    }

    protected virtual void UpdateCardImage()
    {
    }
}

public class ProductRenderer : MonoBehaviour
{
    private UISprite Sprite => GetComponent<UISprite>();

    public float alpha
    {
        get { return Sprite.alpha; }
        set { Sprite.alpha = value; }
    }

    public void SetLobbyProductSprite(UIAtlas atlas, string spriteName)
    {
        Sprite.atlas = atlas;
        Sprite.spriteName = spriteName;
    }

    /// Sizes the icon to its sprite.
    public void AutoResize()
    {
        Sprite.MakePixelPerfect();
    }

    public void Reset()
    {
        Sprite.spriteName = null;
    }
}

public class MasteryItem : MonoBehaviour
{
    public WeaponType weaponType;
    public int characterNum;

    /// The slot on t, or null when t is not a mastery slot.
    public static MasteryItem Create(Transform t)
    {
        return t.GetComponent<MasteryItem>();
    }

    /// The bonus tooltip shows only for a weapon with an additional grade.
    public void SetMasteryTooltip(bool hasAdditionalGrade, int characterNum)
    {
        this.characterNum = characterNum;
        transform.Find("Tooltip").gameObject.SetActive(hasAdditionalGrade);
    }

    public void SetMasteryInfo(WeaponType weaponType, float baseValue, float additionalValue)
    {
        this.weaponType = weaponType;
        string text = weaponType + " " + baseValue;
        if (additionalValue != 0f)
            text += " +" + additionalValue;
        transform.Find("Label").GetComponent<UILabel>().text = text;
    }
}

public class CharacterDeadMark : MonoBehaviour
{
    private float remainSeconds;
    private Action expireCallback;

    /// Counts seconds down on the child "Label"; at zero the mark hides and expireCallback runs.
    public void StartDeadMark(long seconds, Action expireCallback)
    {
        remainSeconds = seconds;
        this.expireCallback = expireCallback;
        ShowTime();
    }

    private void Update()
    {
        remainSeconds -= Time.deltaTime;
        ShowTime();
        if (remainSeconds > 0f)
            return;

        gameObject.SetActive(false);
        if (expireCallback != null)
            expireCallback();
    }

    private void ShowTime()
    {
        TimeSpan t = TimeSpan.FromSeconds(Math.Ceiling(Math.Max(remainSeconds, 0f)));
        transform.Find("Label").GetComponent<UILabel>().text = string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
    }
}

public class SkinRenderer : MonoBehaviour
{
    public int skinCode;
    public bool isLive2D;

    public void SetSkin(int skinCode, bool isLive2D)
    {
        this.skinCode = skinCode;
        this.isLive2D = isLive2D;
    }

    public void GrayScale(bool gray)
    {
        GetComponent<UITexture>().GrayScale(gray);
    }
}

/*
 * Lobby buttons on top of NGUI's UIButton: ButtonProperty carries the option a click hands to its
 * handler, ArchTweenButton enables, colours and re-targets a button, ArchTabButton keeps one tab of
 * a group pushed and runs its click when pushed, ArchBigPopupTabButton adds a label. GrayScale greys
 * a widget out and EffectControl starts alpha fades.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void ArchButtonClickEvent(ButtonProperty property);

public class ButtonProperty : MonoBehaviour
{
    public string optionText;
    public int optionNumber;
}

public class ArchTweenButton : MonoBehaviour
{
    protected UIButton Button => GetComponent<UIButton>() ?? gameObject.AddComponent<UIButton>();
    private UISprite Sprite => GetComponent<UISprite>();

    /// Tint of the button's sprite.
    public Color color
    {
        get { return Sprite ? Sprite.color : Color.white; }
        set { if (Sprite) Sprite.color = value; }
    }

    /// A disabled button ignores clicks and shows grey.
    public void isEnable(bool enable)
    {
        Button.isEnabled = enable;
        if (Sprite)
            Sprite.GrayScale(!enable);
    }

    public void EnableSprite(bool enable)
    {
        if (Sprite)
            Sprite.enabled = enable;
    }

    /// Replaces the click handlers with callback; null leaves the button without one.
    public void SetClickCallback(EventDelegate callback)
    {
        Button.onClick.Clear();
        if (callback != null)
            Button.onClick.Add(callback);
    }
}

public class ArchTabButton : ArchTweenButton
{
    public string groupName = "";
    public bool isPushed;
    private bool isClicking;

    /// Pushes this tab (releasing the others of its group under the same parent) and runs its click;
    /// inside its own running click a push only selects, so a click handler that pushes tabs ends.
    public void PushButton()
    {
        Select();
        if (isClicking || UIButton.current == Button)
            return;
        UIButton previous = UIButton.current;
        UIButton.current = Button;
        isClicking = true;
        try { EventDelegate.Execute(Button.onClick); }
        finally { UIButton.current = previous; isClicking = false; }
    }

    /// A tapped tab is pushed as well; UIButton runs the click itself.
    private void OnClick()
    {
        if (Button.isEnabled)
            Select();
    }

    private void Select()
    {
        if (transform.parent)
        {
            foreach (ArchTabButton tab in transform.parent.GetComponentsInChildren<ArchTabButton>(true))
            {
                if (tab.groupName == groupName)
                    tab.isPushed = false;
            }
        }
        isPushed = true;
    }
}

public class ArchBigPopupTabButton : ArchTabButton
{
    public void SetLabel(string text)
    {
        GetComponentInChildren<UILabel>(true).text = text;
    }
}

public static class GrayScaleExtension
{
    /// Grey tint while gray, the plain colour otherwise.
    public static void GrayScale(this UIWidget widget, bool gray)
    {
        widget.color = gray ? Color.gray : Color.white;
    }
}

public static class EffectControl
{
    /// Fades the object's widget or panel from its current alpha to alpha.
    public static TweenAlpha Play_Alpha(GameObject go, float duration, float alpha, UITweener.Style style)
    {
        TweenAlpha tween = TweenAlpha.Begin(go, duration, alpha);
        tween.style = style;
        return tween;
    }

    /// Shows the object and fades it from one alpha to another.
    public static TweenAlpha Play_Alpha_From_To(GameObject go, float duration, float from, float to)
    {
        go.SetActive(true);
        TweenAlpha tween = TweenAlpha.Begin(go, duration, to);
        tween.from = from;
        tween.value = from;
        return tween;
    }
}

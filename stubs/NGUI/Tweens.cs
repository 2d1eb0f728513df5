// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenTransform): MonoBehaviours driven by Update.
/*
 * The factor runs from 0 to 1 over duration (after delay) in the play direction; Once stops at the end,
 * disables the tween and executes onFinished; Loop restarts; PingPong turns around at each end.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public static UITweener current;
    public Style style = Style.Once;
    public float duration = 1f;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [SerializeField] float mFactor;
    [SerializeField] float mDir = 1f;
    [SerializeField] float mWait = -1f;
    public float tweenFactor { get => mFactor; set => mFactor = Mathf.Clamp01(value); }
    void Update()
    {
        float dt = Time.deltaTime;
        if (mWait < 0f) mWait = delay;
        if (mWait > 0f)
        {
            mWait -= dt;
            if (mWait > 0f) return;
            dt = -mWait;
            mWait = 0f;
        }
        mFactor += (duration > 0f ? dt / duration : 1f) * mDir;
        bool done = false;
        if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDir = -mDir;
        }
        else if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            done = true;
        }
        Sample(mFactor);
        if (!done) return;
        enabled = false;
        UITweener before = current;
        current = this;
        EventDelegate.Execute(onFinished);
        current = before;
    }
    public void Sample(float factor) { OnUpdate(Mathf.Clamp01(factor)); }
    protected abstract void OnUpdate(float factor);
    public void Play(bool forward)
    {
        mDir = forward ? 1f : -1f;
        mWait = -1f;
        enabled = true;
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    public void ResetToBeginning()
    {
        mFactor = mDir < 0f ? 1f : 0f;
        mWait = -1f;
        Sample(mFactor);
    }
    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.duration = duration;
        comp.delay = delay;
        comp.style = Style.Once;
        comp.mFactor = 0f;
        comp.mDir = 1f;
        comp.mWait = -1f;
        comp.enabled = true;
        return comp;
    }
}

/// Fades the UIRect (panel or widget) on the same object.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    public float value
    {
        get { UIRect r = GetComponent<UIRect>(); return r ? r.alpha : 1f; }
        set { UIRect r = GetComponent<UIRect>(); if (r) r.alpha = value; }
    }
    protected override void OnUpdate(float f) { value = from + (to - from) * f; }
    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void OnUpdate(float f) { value = from + (to - from) * f; }
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return comp;
    }
}

/// Moves/scales/rotates this transform between the local placement of two other transforms.
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    protected override void OnUpdate(float f)
    {
        if (!from || !to) return;
        transform.localPosition = from.localPosition + (to.localPosition - from.localPosition) * f;
        transform.localScale = from.localScale + (to.localScale - from.localScale) * f;
        transform.localRotation = Quaternion.Slerp(from.localRotation, to.localRotation, f);
    }
}

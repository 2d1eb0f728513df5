/*
 * Counts down to a point in time on the UILabel of its object: each frame the remaining time is
 * written as hours:minutes:seconds through ConvertTime (subclasses add markup), and when it runs out
 * the label shows zero and the expiry callback runs once. With isUpdateTimeColor the label turns red
 * in the last hour.
 */
using System;
using UnityEngine;

public class ExpiredTimeLabel : MonoBehaviour
{
    private const int RED_COLOR_MINUTES = 60;

    protected UILabel label;
    protected TimeSpan remain_time;
    protected bool isUpdateTimeColor = true;
    private DateTime expiredTime;
    private Action onExpired;
    private bool running;

    private void Awake()
    {
        label = GetComponent<UILabel>();
        _Awake();
    }

    protected virtual void _Awake()
    {
    }

    public void SetActiveTimeColor(bool active)
    {
        isUpdateTimeColor = active;
    }

    /// Starts the countdown to time (UTC); onExpired may be null. Works before Awake too (a parent's
    /// OnEnable may start it first).
    public void setDateTime(DateTime time, Action onExpired)
    {
        if (label == null)
            label = GetComponent<UILabel>();
        expiredTime = time;
        this.onExpired = onExpired;
        running = true;
        UpdateTime();
    }

    private void Update()
    {
        if (running)
            UpdateTime();
    }

    private void UpdateTime()
    {
        remain_time = expiredTime - DateTime.UtcNow;
        if (remain_time.TotalSeconds <= 0)
        {
            remain_time = TimeSpan.Zero;
            running = false;
        }

        string outTime;
        ConvertTime(string.Format("{0:00}:{1:00}:{2:00}", (int)remain_time.TotalHours, remain_time.Minutes, remain_time.Seconds), out outTime);
        label.text = outTime;
        if (isUpdateTimeColor)
            label.color = remain_time.TotalMinutes < RED_COLOR_MINUTES ? new Color(1f, 0f, 0f) : Color.white;

        if (!running && onExpired != null)
        {
            Action callback = onExpired;
            onExpired = null;
            callback();
        }
    }

    protected virtual void ConvertTime(string time, out string outTime)
    {
        outTime = time;
    }
}

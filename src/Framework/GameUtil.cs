/*
 * Small shared helpers of the lobby: GameUtil.Bind finds a component on the child at a path (also as
 * a Transform extension), GlobalConfig holds the widget colours, GlobalData remembers which notice
 * images were already seen, and ArchAsync runs requests side by side and reports once all have
 * answered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameUtil
{
    /// <summary>The component T on the child at path ("a/b"), or null when either is missing.</summary>
    public static T Bind<T>(this Transform transform, string path) where T : Component
    {
        Transform child = transform.Find(path);
        return child == null ? null : child.GetComponent<T>();
    }
}

public static class GlobalConfig
{
    public static readonly Color color_Full = new Color(1f, 1f, 1f, 1f);
    public static readonly Color color_Half = new Color(0.5f, 0.5f, 0.5f, 1f);
    public static readonly Color color_Quater = new Color(0.25f, 0.25f, 0.25f, 1f);
    public static readonly Color ACTIVE_BUTTON_LABEL_COLOR = new Color32(20, 90, 160, 255);
}

public static class GlobalData
{
    private static readonly HashSet<string> notices = new HashSet<string>();

    public static void AddNotice(string hash)
    {
        notices.Add(hash);
    }

    public static bool IsExistNotice(string hash)
    {
        return notices.Contains(hash);
    }
}

/// <summary>
/// Parallel(tasks).OnSuccess(action).Excute(callback): every task gets its own done callback; when
/// the last one has answered, OnSuccess runs if all reported true, then callback gets the result.
/// </summary>
public class ArchAsync
{
    private readonly Action<Action<bool>>[] tasks;
    private Action onSuccess;

    private ArchAsync(Action<Action<bool>>[] tasks)
    {
        this.tasks = tasks;
    }

    public static ArchAsync Parallel(params Action<Action<bool>>[] tasks)
    {
        return new ArchAsync(tasks);
    }

    public ArchAsync OnSuccess(Action action)
    {
        onSuccess = action;
        return this;
    }

    public void Excute(Action<bool> callback = null)
    {
        int remain = tasks.Length;
        bool success = true;
        foreach (var task in tasks)
        {
            task((result) =>
            {
                success &= result;
                if (--remain > 0)
                    return;
                if (success && onSuccess != null)
                    onSuccess();
                if (callback != null)
                    callback(success);
            });
        }
    }
}

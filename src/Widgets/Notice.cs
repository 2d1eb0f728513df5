/*
 * Notice pieces: NoticeTabButton is one tab of the notice panel, NoticeTextureLoader finds a
 * banner in the local cache or downloads it (and keeps it), ModelEncoder loads cut-scene textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class NoticeTabButton : MonoBehaviour
{
    public int TabIndex;
    public string TabImageHash;
    public UILabel TabName;
    public UIButton TabButton;
    public UISprite TabSprite;
    public GameObject tabNewIcon;
    public GameObject TabNewIcon => tabNewIcon;
}

public class NoticeTextureLoader : MonoBehaviour
{
    /// Banners already downloaded, by image hash.
    public static readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

    public string GetDowloadURL(Notice notice)
    {
        return ApiConstants.Url("/notice/image/" + notice.imageHash);
    }

    /// Hands the cached banner (null when there is none) to callback.
    public IEnumerator GetLocalTexture(Notice notice, Action<Texture2D> callback)
    {
        Texture2D texture;
        cache.TryGetValue(notice.imageHash, out texture);
        callback(texture);
        yield break;
    }

    /// Downloads url, keeps the texture in the cache and hands the finished download to callback.
    public IEnumerator DownLoadTexture(string url, Notice notice, bool isRetry, Action<WWW> callback)
    {
        WWW www = new WWW(url);
        yield return www;
        cache[notice.imageHash] = www.texture;
        callback(www);
    }
}

public static class ModelEncoder
{
    public static Texture2D GetCutSceneTexture(byte number)
    {
        return Resources.Load<Texture2D>("CutScene/" + number);
    }
}

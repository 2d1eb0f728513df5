/*
 * The host's part that the engine's scenes and prefabs would do: builds named object hierarchies
 * in code, adds the real components and prints what a screen shows (active labels, sprites and
 * textures) so that a reader can follow the lobby's screens.
 */
using System;
using UnityEngine;

public static class Host
{
    /// Runs frames for that many seconds of wall-clock time, for code that reads the wall clock.
    public static void RunRealTime(double seconds)
    {
        DateTime until = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < until)
        {
            System.Threading.Thread.Sleep(100);
            Engine.Step();
        }
    }

    /// Finds or creates the object at the "a/b/c" path below parent (a new root when parent is null).
    public static GameObject Node(GameObject parent, string path)
    {
        GameObject current = parent;
        foreach (string part in path.Split('/'))
        {
            Transform found = current ? current.transform.Find(part) : null;
            if (found)
            {
                current = found.gameObject;
                continue;
            }
            GameObject created = new GameObject(part);
            if (current)
                created.transform.SetParent(current.transform);
            current = created;
        }
        return current;
    }

    /// The component of type T on the object at path, added when it is not there yet.
    public static T Add<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = path == "" ? parent : Node(parent, path);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// Prints the active labels, sprites and textures below root, one line each, indented by depth.
    public static void Show(string title, GameObject root)
    {
        Console.WriteLine("== " + title);
        Print(root.transform, 1);
    }

    private static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf)
            return;
        UIWidget widget = t.gameObject.GetComponent<UIWidget>();
        string shown = widget ? Describe(widget) : "";
        if (shown != "")
            Console.WriteLine(new string(' ', depth * 2) + t.gameObject.name + ": " + shown);
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), depth + 1);
    }

    private static string Describe(UIWidget w)
    {
        if (w is UILabel label)
            return string.IsNullOrEmpty(label.text) ? "" : "\"" + label.text.Replace("\n", " / ") + "\"";
        if (w is UISprite sprite)
            return string.IsNullOrEmpty(sprite.spriteName) ? "" : "[sprite " + sprite.spriteName + "]";
        if (w is UITexture texture)
            return texture.mainTexture ? "[texture " + texture.mainTexture.name + "]" : "";
        return "";
    }
}

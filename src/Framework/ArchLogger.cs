/*
 * Formatted logging of the lobby: each call formats its message with string.Format and passes it to
 * the engine log at the matching level (highlight and red are debug messages with a marker).
 */
using UnityEngine;

public static class ArchLogger
{
    static string F(string format, object[] args)
    {
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    public static void Debug(string format, params object[] args) { UnityEngine.Debug.Log(F(format, args)); }
    public static void DebugHighlight(string format, params object[] args) { UnityEngine.Debug.Log("[*] " + F(format, args)); }
    public static void DebugRed(string format, params object[] args) { UnityEngine.Debug.Log("[!] " + F(format, args)); }
    public static void Warning(string format, params object[] args) { UnityEngine.Debug.LogWarning(F(format, args)); }
    public static void Error(string format, params object[] args) { UnityEngine.Debug.LogError(F(format, args)); }
}

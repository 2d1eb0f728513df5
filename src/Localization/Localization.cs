/*
 * Localization: LocalizationDB turns a source (Korean) text into the shown text and formats it,
 * Korean.ReplaceJosa picks each particle by the final consonant of the word before it, and
 * LocalizationControl reads named texts (credits pages, upgrade messages) from the plain table
 * Localization.txt: one "path1<TAB>path2<TAB>key<TAB>text" line each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Sw.Lobby.Localization;

namespace Sw.Lobby.Localization
{
    public enum SupportLanguage { Korean, English, Japanese }
}

public enum eTextPath_01 { Lobby_RUI, Credits }
public enum eTextPath_02 { Char_Upgrade, Character, CutSceneNumb, Member_Name, Title }

public static class LocalizationDB
{
    public static SupportLanguage language = SupportLanguage.Korean;

    /// The shown text of a source text; "\n" written out in a text becomes a line break.
    public static string Dynamic(string text)
    {
        return text.Replace("\\n", "\n");
    }

    public static string StringFormat(string format, params object[] args)
    {
        return string.Format(Dynamic(format), args);
    }
}

public static class Korean
{
    private static readonly Regex JOSA = new Regex(@"(.)\((을|이|은|과|으)\)(를|가|는|와|로)");
    /// The final consonant of each digit as it is read (영, 일, 이, 삼, 사, 오, 육, 칠, 팔, 구); 8 is ㄹ.
    private static readonly int[] DIGIT_FINALS = { 21, 8, 0, 16, 0, 0, 1, 8, 8, 0 };

    /// "책(을)를" becomes "책을", "사과(을)를" becomes "사과를", "x300(을)를" becomes "x300을";
    /// "(으)로" keeps "로" after ㄹ.
    public static string ReplaceJosa(string text)
    {
        return JOSA.Replace(text, m =>
        {
            char c = m.Groups[1].Value[0];
            int final = c >= '가' && c <= '힣' ? (c - '가') % 28 : c >= '0' && c <= '9' ? DIGIT_FINALS[c - '0'] : 0;
            bool withConsonant = m.Groups[2].Value == "으" ? final != 0 && final != 8 : final != 0;
            return m.Groups[1].Value + (withConsonant ? m.Groups[2].Value + (m.Groups[2].Value == "으" ? "로" : "") : m.Groups[3].Value);
        });
    }
}

public static class LocalizationControl
{
    private static Dictionary<string, string> table;

    public static string GetTextData(eTextPath_01 path1, eTextPath_02 path2, string key)
    {
        if (table == null)
        {
            table = new Dictionary<string, string>();
            using (StreamReader reader = new StreamReader(typeof(LocalizationControl).Assembly.GetManifestResourceStream("Localization.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] cells = line.Split('\t');
                    if (cells.Length == 4)
                        table[cells[0] + "/" + cells[1] + "/" + cells[2]] = cells[3].Replace("\\n", "\n");
                }
            }
        }
        string text;
        return table.TryGetValue(path1 + "/" + path2 + "/" + key, out text) ? text : string.Empty;
    }
}

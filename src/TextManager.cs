/*
 * The game's texts, looked up by key in the strings table shipped under Resources (Strings.txt:
 * KEY=text lines). The table is read on first use.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextManager
{
    private static Dictionary<string, string> _texts;

    public static string GetText(string key)
    {
        if (_texts == null)
        {
            _texts = new Dictionary<string, string>();
            foreach (string line in Resources.Load("Strings").text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }
        return _texts[key];
    }
}

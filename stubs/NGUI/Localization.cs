// Replacement for NGUI's Localization: texts from the "key,text" lines of Resources/Localization.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> texts;

    public static string Get(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            if (asset != null)
                foreach (string line in asset.text.Split('\n'))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0) texts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
                }
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}

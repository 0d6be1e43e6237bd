using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in its language, read once from the Resources text asset Localization, a
/// "key=text" line each.
/// </summary>
public static class XLocalization
{
    private static Dictionary<string, string> texts;

    /// <summary>A key that the file lacks comes back as it is.</summary>
    public static string Get(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>("Localization");
            foreach (string line in asset ? asset.text.Split('\n') : new string[0])
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }

        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}

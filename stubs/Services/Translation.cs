// Stand-in for the outside translation code: the texts come from the strings file that ships with
// the game (Resources/strings, one "key=text" a line).
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextManager
{
    public static readonly TextManager translate = new TextManager();
    Dictionary<string, string> texts;

    public string this[string key]
    {
        get
        {
            if (texts == null)
            {
                texts = new Dictionary<string, string>();
                TextAsset file = Resources.Load<TextAsset>("strings");
                foreach (string line in file.text.Split('\n'))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r');
                }
            }
            return texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}

/// <summary>
/// The text of a key of the strings file; the scene gives the key.
/// </summary>
[Serializable]
public class TranslatedString
{
    public string key;

    public TranslatedString(string key) { this.key = key; }

    public string str { get { return TextManager.translate[key]; } }
}

/// <summary>
/// Names the strings key of a TranslatedString field.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class default_translation_key : Attribute
{
    public readonly string key;

    public default_translation_key(string key) { this.key = key; }
}

/*
 * Singleton string table for the UI. LoadLanguage reads Resources/Localization/<language> as
 * key=value lines, loads the font named by its font_family string from Resources/Fonts, saves the
 * choice in PlayerPrefs and raises LanguageChanged. On awake it restores the saved language,
 * falling back to the first one in Languages. A lookup with no matching string returns the key
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : SingletonBase<LocalizationManager>
{
    public static event Action LanguageChanged;

    public static readonly string[] Languages = { "English", "German" };

    private string _language;
    private Font _font;
    private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

    protected override void OnAwake()
    {
        base.OnAwake();
        LoadLanguage(PlayerPrefs.GetString("Language", Languages[0]));
    }

    public void LoadLanguage(string language)
    {
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
        // A missing file leaves the previous strings, language and font in place.
        if (asset == null)
        {
            Debug.LogError("No strings for language " + language);
            return;
        }
        _strings.Clear();
        foreach (string line in asset.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            // Lines with no '=' or starting with one are skipped; a later duplicate key overwrites
            // an earlier one; Trim drops a trailing carriage return, and a literal \n in a value
            // becomes a line break.
            if (split > 0)
            {
                _strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
            }
        }
        _language = language;
        _font = Resources.Load<Font>("Fonts/" + GetString("font_family"));
        PlayerPrefs.SetString("Language", language);
        if (LanguageChanged != null)
        {
            LanguageChanged();
        }
    }

    public string GetCurrentLanguage()
    {
        return _language;
    }

    public string GetNextLanguage()
    {
        // Cycles through Languages: English gives German and German wraps to English; a language
        // not in the list gives index -1 + 1 = 0, the first.
        return Languages[(Array.IndexOf(Languages, _language) + 1) % Languages.Length];
    }

    public Font GetCurrentFontFamily()
    {
        return _font;
    }

    public string GetString(string key)
    {
        string text;
        // A null key returns null.
        return key != null && _strings.TryGetValue(key, out text) ? text : key;
    }

    public string GetFormattedString(string key, string[] replacements)
    {
        string text = GetString(key);
        for (int i = 0; i < replacements.Length; i++)
        {
            // Replaces {0}, {1} and so on by position; replacements must be non-null.
            text = text.Replace("{" + i + "}", replacements[i]);
        }
        return text;
    }
}

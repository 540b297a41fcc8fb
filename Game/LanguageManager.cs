using System;
using UnityEngine;

/// <summary>
/// The game's texts in each language, by key, and each language's font. The chosen language is
/// kept in the preferences. A key that the chosen language lacks is read from the first language
/// (English), and a key that no language has is shown as it is.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    [Serializable]
    public class Language
    {
        public UIFont Font;
        public LocalizedText[] Texts;
    }

    [Serializable]
    public class LocalizedText
    {
        public string Key;
        public string Value;
    }

    public static LanguageManager Instance;

    /// <summary>
    /// In the order of LanguageButton's codes: eng, ch, sp, fr, ger, it, pl, pt, jp, rus, kor.
    /// </summary>
    public Language[] Languages;

    private int currentLanguage;

    void Awake()
    {
        Instance = this;
        currentLanguage = PreferencesWrapper.loadIntPropery("Language", 0);
    }

    public void changeLanguage(int languageIndex)
    {
        currentLanguage = languageIndex;
        PreferencesWrapper.savePropery("Language", languageIndex);
    }

    public string getValue(string key)
    {
        return Find(CurrentLanguage, key) ?? Find(Languages[0], key) ?? key;
    }

    public UIFont GetFont()
    {
        return (CurrentLanguage ?? Languages[0]).Font;
    }

    /// <summary>
    /// Null for an index that has no language.
    /// </summary>
    private Language CurrentLanguage
    {
        get { return currentLanguage >= 0 && currentLanguage < Languages.Length ? Languages[currentLanguage] : null; }
    }

    private static string Find(Language language, string key)
    {
        if (language == null)
            return null;
        LocalizedText text = Array.Find(language.Texts, t => t.Key == key);
        return text == null ? null : text.Value;
    }
}

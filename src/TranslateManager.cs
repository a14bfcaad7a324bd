/*
 * Holds one key-to-text dictionary per language and answers lookups from the one chosen by
 * SetLanguageData. If that call has not run yet, every lookup goes straight to English.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The translated texts by key, one dictionary a language (filled by Intro from Tables/language).
/// A key missing in the current language falls back to English, then to the key itself.
/// </summary>
public class TranslateManager : Singleton<TranslateManager>
{
    public Dictionary<string, string> dic_korean = new Dictionary<string, string>();
    public Dictionary<string, string> dic_english = new Dictionary<string, string>();
    public Dictionary<string, string> dic_spanish = new Dictionary<string, string>();
    public Dictionary<string, string> dic_russian = new Dictionary<string, string>();
    public Dictionary<string, string> dic_chinese = new Dictionary<string, string>();
    public Dictionary<string, string> dic_hindi = new Dictionary<string, string>();
    public Dictionary<string, string> dic_german = new Dictionary<string, string>();
    public Dictionary<string, string> dic_japanese = new Dictionary<string, string>();
    public Dictionary<string, string> dic_french = new Dictionary<string, string>();
    public Dictionary<string, string> dic_indonesio = new Dictionary<string, string>();
    public Dictionary<string, string> dic_portuguese = new Dictionary<string, string>();

    /// <summary>
    /// Null until SetLanguageData runs. It points at one of the public dictionaries rather than a
    /// copy, so entries added to that dictionary later are seen at once.
    /// </summary>
    Dictionary<string, string> m_dic_current;

    /// <summary>
    /// Any language without a case here selects English, ChineseTraditional for example.
    /// </summary>
    public void SetLanguageData(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Korean: m_dic_current = dic_korean; break;
            case SystemLanguage.Spanish: m_dic_current = dic_spanish; break;
            case SystemLanguage.Russian: m_dic_current = dic_russian; break;
            case SystemLanguage.ChineseSimplified: m_dic_current = dic_chinese; break;
            case SystemLanguage.German: m_dic_current = dic_german; break;
            case SystemLanguage.Japanese: m_dic_current = dic_japanese; break;
            case SystemLanguage.French: m_dic_current = dic_french; break;
            case SystemLanguage.Indonesian: m_dic_current = dic_indonesio; break;
            case SystemLanguage.Portuguese: m_dic_current = dic_portuguese; break;
            default: m_dic_current = dic_english; break;
        }
    }

    public string GetLanguageText(string key)
    {
        string text;
        // A missing or empty text in the current language falls through to English, and the
        // English entry is returned even when it is empty. Example: key "title" absent from both
        // the Korean and English dictionaries returns "title". A null key makes TryGetValue throw
        // ArgumentNullException.
        if (m_dic_current != null && m_dic_current.TryGetValue(key, out text) && !string.IsNullOrEmpty(text))
            return text;
        if (dic_english.TryGetValue(key, out text))
            return text;
        return key;
    }
}

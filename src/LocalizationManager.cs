using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Gives the texts of one language, read from Resources/Localization/&lt;language&gt;.json (a JSON
/// object of key to text).
/// </summary>
public class LocalizationManager : SingletonBase<LocalizationManager>
{
    [SerializeField]
    private string language = "en";

    private Dictionary<string, string> _strings = new Dictionary<string, string>();

    protected override void OnAwake()
    {
        base.OnAwake();
        LoadLanguage(language);
    }

    /// <summary>
    /// Loads the texts of a language; keeps the current ones when the file is missing.
    /// </summary>
    private void LoadLanguage(string languageCode)
    {
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + languageCode);
        if (asset == null)
        {
            Debug.LogWarning("LocalizationManager: no strings for language " + languageCode);
            return;
        }
        JSONNode strings = JSON.Parse(asset.text);
        _strings = new Dictionary<string, string>();
        foreach (string key in strings.Keys)
        {
            _strings[key] = strings[key];
        }
        language = languageCode;
    }

    /// <summary>
    /// The text for a key, or the key itself when it has none.
    /// </summary>
    public string GetString(string key)
    {
        string text;
        if (key != null && _strings.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// The text for a key with {0}, {1}, ... replaced by the replacements in order.
    /// </summary>
    public string GetFormattedString(string key, string[] replacements)
    {
        string text = GetString(key);
        if (text == null || replacements == null)
        {
            return text;
        }
        for (int i = 0; i < replacements.Length; i++)
        {
            text = text.Replace("{" + i + "}", replacements[i]);
        }
        return text;
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A localized text: shows the text of its snippet key in the game's language on the Text of its
/// object. The texts come from the text file Resources/Languages/&lt;Language&gt; (one
/// "key=text" per line, "\n" for a line break); a key without a text shows the key itself.
/// </summary>
public class LanguageSnippet : MonoBehaviour
{
    private const string LanguagesFolder = "Languages/";

    private static readonly Dictionary<Languages, Dictionary<string, string>> _textsByLanguage =
        new Dictionary<Languages, Dictionary<string, string>>();

    public string snippet;

    [SerializeField]
    private Languages language = Languages.English;

    [SerializeField]
    private Text text;

    public void UpdateText()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        if (text == null)
        {
            AR.Logger.LogWarning("LanguageSnippet " + name + " has no Text to show " + snippet + ".");
            return;
        }
        text.text = GetText(language, snippet);
    }

    private static string GetText(Languages language, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return string.Empty;
        }
        string value;
        if (GetTexts(language).TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }

    private static Dictionary<string, string> GetTexts(Languages language)
    {
        Dictionary<string, string> texts;
        if (_textsByLanguage.TryGetValue(language, out texts))
        {
            return texts;
        }

        texts = new Dictionary<string, string>();
        TextAsset file = ResourcesManager.Instance.Load(LanguagesFolder + language, false) as TextAsset;
        if (file != null)
        {
            string[] lines = file.text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
                }
            }
        }
        _textsByLanguage[language] = texts;
        return texts;
    }
}

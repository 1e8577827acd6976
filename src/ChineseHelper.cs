/*
 * Lazy singleton holding a fixed two-entry table from single Chinese characters to strings.
 * Lookups of unknown keys log an error and return an empty string, and detection always reports
 * false.
 */
using System.Collections.Generic;
using Vuforia;

public class ChineseHelper
{
    // Singleton
    private static ChineseHelper instance;
    public static ChineseHelper Instance
    {
        get
        {
            if (instance == null)
            {
                // Auto Instantiation of Singleton
                new ChineseHelper();
            }
            return instance;
        }
    }

    private Dictionary<string, string> chineseMapping = new Dictionary<string, string>();

    public ChineseHelper()
    {
        // A second construction logs an error and leaves the first instance in place; the getter
        // relies on the constructor assigning instance.
        if (instance != null)
        {
            AR.Logger.LogError("Can't have two instances of singleton.");
            return;
        }
        instance = this;

        Initialize();
    }

    private void Initialize()
    {
        chineseMapping.Add("沙", "sha1");
        chineseMapping.Add("发", "fa1");
    }

    public bool DetectIsChinese()
    {
        return false;
    }

    public string GetCharacterByChinese(string chinese)
    {
        if (chineseMapping.ContainsKey(chinese))
        {
            return chineseMapping[chinese];
        }
        AR.Logger.LogError("Can't find character by chinese!");
        return string.Empty;
    }
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts, read once from the English data file Resources/Languages/English.txt
/// (KEY=text lines, '#' starts a comment line). A key that is not in the file is returned as it is.
/// </summary>
public class ManagerLanguages
{
    public enum eLocalizedStrings
    {
        L_READY = 0,
        L_CHANGE_COURT,
        L_WIN_SET,      // {0} is the winning team's name
        L_WIN_GAME      // {0} is the winning team's name
    }

    public const string LANGUAGE_FILE = "Languages/English";

    private static ManagerLanguages singleInstance = null;

    public static ManagerLanguages instance
    {
        get
        {
            if (singleInstance == null)
            {
                singleInstance = new ManagerLanguages();
            }
            return singleInstance;
        }
    }

    private Dictionary<string, string> strings = new Dictionary<string, string>();
    private TeamAssetData teamAssetData = new TeamAssetData();

    public ManagerLanguages()
    {
        TextAsset file = Resources.Load<TextAsset>(LANGUAGE_FILE);
        if (file == null)
        {
            Debug.LogError("ManagerLanguages: missing language file " + LANGUAGE_FILE);
            return;
        }

        foreach (string rawLine in file.text.Split('\n'))
        {
            string line = rawLine.TrimEnd('\r');
            int separator = line.IndexOf('=');
            if (line.StartsWith("#") || separator <= 0)
            {
                continue;
            }
            strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
        }
    }

    public string L(string key)
    {
        string text;
        if (strings.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    public string L(eLocalizedStrings key)
    {
        return L(key.ToString());
    }

    /// <summary>
    /// The name of the nation a squad plays for.
    /// </summary>
    public string L_Squad(int squad)
    {
        return L(teamAssetData.smartLocalizationID[squad]);
    }
}

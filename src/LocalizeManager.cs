using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton with the UI strings, read from the "id&lt;TAB&gt;text" rows of Data/strings.
/// </summary>
public class LocalizeManager : MonoBehaviour
{
    public static LocalizeManager instance;

    public SystemLanguage currentLanguage = SystemLanguage.English;

    private Dictionary<int, string> _strings = new Dictionary<int, string>();

    void Awake()
    {
        // The first one wins; a copy built by a later scene load stays unused.
        if (instance != null)
            return;
        instance = this;
        DontDestroyOnLoad(gameObject);

        string[] rows = Resources.Load<TextAsset>("Data/strings").text.Split('\n');
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            string[] cols = rows[i].Split('\t');
            _strings[int.Parse(cols[0])] = cols[1];
        }
    }

    public string GetString(int id)
    {
        return _strings[id];
    }

    public static string GetNumText(double v)
    {
        return v.ToString("N0");
    }
}

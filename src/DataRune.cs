using UnityEngine;

/// <summary>
/// Rune table, one row per rune: id (a rune named after a skill boosts that skill), the mounting
/// slot 0 to 4 it fits, and the range of its value. Load appends the rows to
/// RuneManager.dataRuneList, numbering them with indexCount.
/// </summary>
public class DataRune
{
    // Rows numbered so far; reset to 0 together with clearing RuneManager.dataRuneList.
    public static int indexCount;

    public readonly int index;
    public readonly string id;
    public readonly int slot;
    public readonly float minValue;
    public readonly float maxValue;
    public readonly Sprite sprite;

    private DataRune(string row, Sprite[] sprites)
    {
        string[] cols = row.Split('\t');
        index = indexCount++;
        id = cols[0];
        slot = int.Parse(cols[1]);
        minValue = float.Parse(cols[2]);
        maxValue = float.Parse(cols[3]);
        // One rune picture per slot.
        sprite = sprites[slot];
    }

    public static void Load(string text)
    {
        string[] rows = text.Split('\n');
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprite/rune");
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            RuneManager.dataRuneList.Add(new DataRune(rows[i], sprites));
        }
    }
}

/*
 * Loads the mask table with one sprite per row and gives the linear ranges that each mask stat is
 * rolled in. Load replaces the whole list, so a second call drops the earlier rows. Each row's
 * sprite is taken from all sprites under Resources "Sprite/mask" by the row's own index column,
 * not by its position in the text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mask table, one "index&lt;TAB&gt;name" row per mask, with the ranges that a new mask's stats are
/// rolled in. Every range grows linearly with the challenge level of the box it came from.
/// </summary>
public class DataMask
{
    public readonly int index;
    public readonly string name;
    public readonly Sprite sprite;

    private static List<DataMask> _list;

    private DataMask(string row, Sprite[] sprites)
    {
        string[] cols = row.Split('\t');
        index = int.Parse(cols[0]);
        name = cols[1];
        // The parsed index must be below the number of loaded sprites, or this throws
        // IndexOutOfRangeException.
        sprite = sprites[index];
    }

    public static DataMask GetAt(int index)
    {
        return _list[index];
    }

    public static int Count
    {
        get { return _list.Count; }
    }

    /// <summary>
    /// Each range's max grows faster than its min. At level 10, damage runs from 1.5 to 2.5 and
    /// crit rate from 0.03 to 0.1.
    /// </summary>
    public static float MinDamageByChallengeLevel(int level) { return 1f + 0.05f * level; }
    public static float MaxDamageByChallengeLevel(int level) { return 1.5f + 0.1f * level; }
    public static float MinCriDamageChallengeLevel(int level) { return 1f + 0.05f * level; }
    public static float MaxCriDamageByChallengeLevel(int level) { return 1.5f + 0.1f * level; }
    public static float MinCriRateChallengeLevel(int level) { return 0.01f + 0.002f * level; }
    public static float MaxCriRateByChallengeLevel(int level) { return 0.05f + 0.005f * level; }
    public static float MinMoveSpeedChallengeLevel(int level) { return 1f + 0.01f * level; }
    public static float MaxMoveSpeedByChallengeLevel(int level) { return 1.1f + 0.02f * level; }
    public static float MinCoinRateChallengeLevel(int level) { return 1f + 0.05f * level; }
    public static float MaxCoinRateByChallengeLevel(int level) { return 1.5f + 0.1f * level; }
    public static float MinExpRateChallengeLevel(int level) { return 1f + 0.05f * level; }
    public static float MaxExpRateByChallengeLevel(int level) { return 1.5f + 0.1f * level; }

    public static void Load(string text)
    {
        string[] rows = text.Split('\n');
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprite/mask");
        _list = new List<DataMask>();
        for (int i = 0; i < rows.Length; i++)
        {
            // Skips blank lines, such as the empty piece after a final newline or a lone carriage
            // return.
            if (rows[i].Length < 2)
                continue;
            _list.Add(new DataMask(rows[i], sprites));
        }
    }
}

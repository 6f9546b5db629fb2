using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Skill table, one row per skill: id, then the damage of each level and the cooldown in seconds
/// of each level as comma-separated lists. Also holds the player's skill levels and the skills
/// set in the five slots of each of the three decks.
/// </summary>
public class DataSkill
{
    public readonly int index;
    public readonly string id;
    public readonly float[] damage;
    public readonly float[] cooldown;
    public readonly Sprite sprite;

    // Learned level, -1 while not learned. A new player has every skill at level 0.
    public int CurrentLevel = 0;
    public int ReinforceLevel = 0;

    // Number of unlocked skill slots, 1 to 5.
    public static int UnlockLevel = 1;

    private static List<DataSkill> _list;
    // Skill row per deck and slot, -1 for an empty slot.
    private static int[,] _used = new int[3, 5];

    private DataSkill(int index, string row, Sprite sprite)
    {
        string[] cols = row.Split('\t');
        this.index = index;
        id = cols[0];
        damage = ParseList(cols[1]);
        cooldown = ParseList(cols[2]);
        this.sprite = sprite;
    }

    private static float[] ParseList(string text)
    {
        string[] values = text.Split(',');
        float[] result = new float[values.Length];
        for (int i = 0; i < values.Length; i++)
            result[i] = float.Parse(values[i]);
        return result;
    }

    public float CurrentDamage
    {
        get { return damage[CurrentLevel]; }
    }

    public float CurrentCooldown
    {
        get { return cooldown[CurrentLevel]; }
    }

    public static DataSkill GetAt(int index)
    {
        return _list[index];
    }

    public static DataSkill GetById(string id)
    {
        return _list.Find(s => s.id == id);
    }

    public static DataSkill UsedSkillAt(int deck, int slot)
    {
        int skillIndex = _used[deck, slot];
        if (skillIndex == -1)
            return null;
        return _list[skillIndex];
    }

    public static DataSkill UsedSkillAt(int slot)
    {
        return UsedSkillAt(DeckManager.deckIndex, slot);
    }

    public static void SetUsedSkill(int deck, int slot, int skillIndex)
    {
        _used[deck, slot] = skillIndex;
    }

    /// <summary>
    /// One line per skill with its CurrentLevel.
    /// </summary>
    public static string SaveData()
    {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < _list.Count; i++)
            strBuilder.AppendLine(_list[i].CurrentLevel.ToString());
        return strBuilder.ToString();
    }

    public static string ReinforceSaveData()
    {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < _list.Count; i++)
            strBuilder.AppendLine(_list[i].ReinforceLevel.ToString());
        return strBuilder.ToString();
    }

    /// <summary>
    /// One line per slot of the deck with the skill row, -1 when empty.
    /// </summary>
    public static string UsedSaveData(int deck)
    {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < 5; i++)
            strBuilder.AppendLine(_used[deck, i].ToString());
        return strBuilder.ToString();
    }

    /// <summary>
    /// Also sets a new player's decks: only skill 0 in slot 0 of deck 0.
    /// </summary>
    public static void Load(string text)
    {
        string[] rows = text.Split('\n');
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprite/skill");
        _list = new List<DataSkill>();
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            _list.Add(new DataSkill(_list.Count, rows[i], sprites[_list.Count]));
        }
        for (int deck = 0; deck < 3; deck++)
            for (int slot = 0; slot < 5; slot++)
                _used[deck, slot] = -1;
        _used[0, 0] = 0;
    }
}

using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A pet the player owns: its kind (Index 0 to 4; 3 raises coin, 4 raises exp) and the size of its
/// bonus in percent, plus the static list of owned pets and the pet used by each deck.
/// </summary>
public class DataObtainPet
{
    public int Index;
    public int Value;

    private static List<DataObtainPet> _list = new List<DataObtainPet>();
    // Position in the list of the pet each deck uses, -1 for none.
    private static int[] _useIndex = { -1, -1, -1 };

    public static int Count
    {
        get { return _list.Count; }
    }

    public static DataObtainPet UsedPet()
    {
        int listIndex = _useIndex[DeckManager.deckIndex];
        if (listIndex == -1)
            return null;
        return _list[listIndex];
    }

    public static int UseIndexByDeckIndex(int deck)
    {
        return _useIndex[deck];
    }

    public static void SetUseIndex(int deck, int listIndex)
    {
        _useIndex[deck] = listIndex;
    }

    /// <summary>
    /// Adds a pet of a random kind with a bonus of 5 to 20 percent.
    /// </summary>
    public static DataObtainPet Add()
    {
        DataObtainPet pet = new DataObtainPet();
        pet.Index = Random.Range(0, 5);
        pet.Value = Random.Range(5, 21);
        _list.Add(pet);
        return pet;
    }

    /// <summary>
    /// One "index,value" line per pet.
    /// </summary>
    public static string SaveData
    {
        get
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < _list.Count; i++)
                strBuilder.AppendLine(_list[i].Index + "," + _list[i].Value);
            return strBuilder.ToString();
        }
    }

    public static void LoadMember(string saveData, int use0 = -1, int use1 = -1, int use2 = -1)
    {
        _list = new List<DataObtainPet>();
        string[] rows = saveData.Split('\n');
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            string[] cols = rows[i].Split(',');
            DataObtainPet pet = new DataObtainPet();
            pet.Index = int.Parse(cols[0]);
            pet.Value = int.Parse(cols[1]);
            _list.Add(pet);
        }
        _useIndex = new int[] { use0, use1, use2 };
    }
}

using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A mask the player owns, with stats rolled in DataMask's ranges, plus the static list of owned
/// masks and the mask used by each of the three decks.
/// </summary>
public class DataObtainMask
{
    // Row in the DataMask table.
    public int Index;
    // 0 to 4 (B, A, S, S+, Z).
    public int grade;
    public int ChallengeLevel;
    // A Z mask also carries the effect of a second DataMask row; -1 for other grades.
    public int IndexForZ = -1;

    public float Damage;
    public float CriDamage;
    public float CriRate;
    public float MoveSpeed;
    public float CoinRate;
    public float ExpRate;

    public const int MaxCount = 30;

    // Set when a deck's mask changed, so the menu saves it.
    public static bool isChangedMaskOption;

    private static List<DataObtainMask> _list = new List<DataObtainMask>();
    // Position in the list of the mask each deck uses, -1 for none.
    private static int[] _useIndex = { -1, -1, -1 };

    public DataMask Data
    {
        get { return DataMask.GetAt(Index); }
    }

    public DataMask DataForZ
    {
        get { return DataMask.GetAt(IndexForZ); }
    }

    public bool isZMask
    {
        get { return grade == 4; }
    }

    /// <summary>
    /// Factor of the mask's own effect (such as extra damage to one kind of block), 1.2 for grade
    /// B up to 2.0 for grade Z.
    /// </summary>
    public float DistinctValue
    {
        get { return 1f + 0.2f * (grade + 1); }
    }

    public static int Count
    {
        get { return _list.Count; }
    }

    public static DataObtainMask GetAt(int index)
    {
        return _list[index];
    }

    public static DataObtainMask UsedMask()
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
        isChangedMaskOption = true;
    }

    /// <summary>
    /// Adds a mask of a random DataMask row with every stat rolled within the ranges of the level.
    /// </summary>
    public static DataObtainMask Add(int grade, int challengeLevel)
    {
        DataObtainMask mask = new DataObtainMask();
        mask.Index = Random.Range(0, DataMask.Count);
        mask.grade = grade;
        mask.ChallengeLevel = challengeLevel;
        if (mask.isZMask)
            mask.IndexForZ = Random.Range(0, DataMask.Count);
        mask.Damage = Random.Range(DataMask.MinDamageByChallengeLevel(challengeLevel), DataMask.MaxDamageByChallengeLevel(challengeLevel));
        mask.CriDamage = Random.Range(DataMask.MinCriDamageChallengeLevel(challengeLevel), DataMask.MaxCriDamageByChallengeLevel(challengeLevel));
        mask.CriRate = Random.Range(DataMask.MinCriRateChallengeLevel(challengeLevel), DataMask.MaxCriRateByChallengeLevel(challengeLevel));
        mask.MoveSpeed = Random.Range(DataMask.MinMoveSpeedChallengeLevel(challengeLevel), DataMask.MaxMoveSpeedByChallengeLevel(challengeLevel));
        mask.CoinRate = Random.Range(DataMask.MinCoinRateChallengeLevel(challengeLevel), DataMask.MaxCoinRateByChallengeLevel(challengeLevel));
        mask.ExpRate = Random.Range(DataMask.MinExpRateChallengeLevel(challengeLevel), DataMask.MaxExpRateByChallengeLevel(challengeLevel));
        _list.Add(mask);
        return mask;
    }

    /// <summary>
    /// Save line: index, grade, level, Z index, then the six stats, comma-separated.
    /// </summary>
    public override string ToString()
    {
        return string.Join(",", Index, grade, ChallengeLevel, IndexForZ, Damage, CriDamage, CriRate, MoveSpeed, CoinRate, ExpRate);
    }

    public static string SaveData
    {
        get
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < _list.Count; i++)
                strBuilder.AppendLine(_list[i].ToString());
            return strBuilder.ToString();
        }
    }

    /// <summary>
    /// Reads the lines of SaveData (empty: no masks) and the list position used by each deck.
    /// </summary>
    public static void LoadMember(string saveData, int use0 = -1, int use1 = -1, int use2 = -1)
    {
        _list = new List<DataObtainMask>();
        string[] rows = saveData.Split('\n');
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            string[] cols = rows[i].Split(',');
            DataObtainMask mask = new DataObtainMask();
            mask.Index = int.Parse(cols[0]);
            mask.grade = int.Parse(cols[1]);
            mask.ChallengeLevel = int.Parse(cols[2]);
            mask.IndexForZ = int.Parse(cols[3]);
            mask.Damage = float.Parse(cols[4]);
            mask.CriDamage = float.Parse(cols[5]);
            mask.CriRate = float.Parse(cols[6]);
            mask.MoveSpeed = float.Parse(cols[7]);
            mask.CoinRate = float.Parse(cols[8]);
            mask.ExpRate = float.Parse(cols[9]);
            _list.Add(mask);
        }
        _useIndex = new int[] { use0, use1, use2 };
    }
}

using System.Collections.Generic;

/// <summary>
/// Challenge tower, one row per level from 0: level, block hp, boss hp, box limit, boss type
/// (index into the challenge scene's boss array), then five box delays in seconds, one per block
/// pool (0 = that pool is off).
/// </summary>
public class DataChallenge
{
    private readonly float blockHp;
    private readonly float bossHp;
    private readonly int boxLimit;
    private readonly int type;
    private readonly int[] boxNum = new int[5];

    // Level being played and best level open to the player, both 0-based rows.
    public static int CurrentLevel;
    public static int BestLevel;

    private static List<DataChallenge> _list;

    private DataChallenge(string row)
    {
        string[] cols = row.Split('\t');
        blockHp = float.Parse(cols[1]);
        bossHp = float.Parse(cols[2]);
        boxLimit = int.Parse(cols[3]);
        type = int.Parse(cols[4]);
        for (int i = 0; i < 5; i++)
            boxNum[i] = int.Parse(cols[5 + i]);
    }

    public static int Count
    {
        get { return _list.Count; }
    }

    public static int BuyBoxLevel
    {
        get { return BestLevel; }
    }

    public static float BlockHp(int level)
    {
        return _list[level].blockHp;
    }

    public static float CurrentBlockHp
    {
        get { return _list[CurrentLevel].blockHp; }
    }

    public static float CurrentBossHp
    {
        get { return _list[CurrentLevel].bossHp; }
    }

    public static int CurrentBoxLimit
    {
        get { return _list[CurrentLevel].boxLimit; }
    }

    public static int CurrentType
    {
        get { return _list[CurrentLevel].type; }
    }

    public static int[] CurrentBoxNum
    {
        get { return _list[CurrentLevel].boxNum; }
    }

    public static void Load(string text)
    {
        string[] rows = text.Split('\n');
        _list = new List<DataChallenge>();
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            _list.Add(new DataChallenge(rows[i]));
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// Shop packages, one row each: reward coin, reward cash, reward token, startAtId (the timed boost
/// it starts: 0 coin boost, 1 exp boost, -1 none), seconds of that boost, price, boxId (box given
/// with it, -1 none).
/// </summary>
public class DataPackage
{
    public readonly long rewardCoin;
    public readonly int rewardCash;
    public readonly int rewardToken;
    public readonly int startAtId;
    public readonly int seconds;
    public readonly int price;
    public readonly int boxId;

    private static List<DataPackage> _list;
    // Deadlines of the coin and exp boosts on the TimeCheckManager clock, -1 when unset.
    private static int[] _deadline = { -1, -1 };

    private DataPackage(string row)
    {
        string[] cols = row.Split('\t');
        rewardCoin = long.Parse(cols[0]);
        rewardCash = int.Parse(cols[1]);
        rewardToken = int.Parse(cols[2]);
        startAtId = int.Parse(cols[3]);
        seconds = int.Parse(cols[4]);
        price = int.Parse(cols[5]);
        boxId = int.Parse(cols[6]);
    }

    public static DataPackage GetAt(int index)
    {
        return _list[index];
    }

    public static void SetRemainPackageSeconds(int startAtId, int seconds)
    {
        _deadline[startAtId] = seconds + TimeCheckManager.realtimeSinceStartup;
    }

    public static bool isOnCoinBoost
    {
        get { return _deadline[0] > TimeCheckManager.realtimeSinceStartup; }
    }

    public static bool isOnExpBoost
    {
        get { return _deadline[1] > TimeCheckManager.realtimeSinceStartup; }
    }

    public static void Load(string text)
    {
        string[] rows = text.Split('\n');
        _list = new List<DataPackage>();
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            _list.Add(new DataPackage(rows[i]));
        }
    }
}

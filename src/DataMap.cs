using System.Collections.Generic;
using System.Text;

/// <summary>
/// Story maps, each a list of stages, read from rows of "map index, map name, stage index, type,
/// five block counts, block hp, coin, exp, time". Rows of one map follow each other.
/// </summary>
public class DataMap
{
    public class DataStage
    {
        // 1-based, so stages[index - 1] is the stage itself.
        public int index;
        // "Normal" or "Timeattack".
        public string type;
        // Blocks dropped from each of the five block pools.
        public int[] boxNum = new int[5];
        public float boxHp;
        public long coin;
        public long exp;
        // Box limit of the defense mode, or seconds of a time attack.
        public int time;

        public DataStage(string[] cols)
        {
            index = int.Parse(cols[2]);
            type = cols[3];
            for (int i = 0; i < 5; i++)
                boxNum[i] = int.Parse(cols[4 + i]);
            boxHp = float.Parse(cols[9]);
            coin = long.Parse(cols[10]);
            exp = long.Parse(cols[11]);
            time = int.Parse(cols[12]);
        }
    }

    public readonly int index;
    public readonly string name;
    public List<DataStage> stages = new List<DataStage>();

    // 1-based number of the stage being played in this map.
    public int CurrentStageIndex = 1;
    // Highest stage number reached in this map, 0 while the map is closed.
    public int ChallengeStageIndex;

    public static DataMap CurrentMap;
    public static DataMap ChallengeableMap;

    private static List<DataMap> _list;

    private DataMap(int index, string name)
    {
        this.index = index;
        this.name = name;
    }

    public DataStage CurrentStage
    {
        get { return stages[CurrentStageIndex - 1]; }
    }

    public static DataMap GetAt(int index)
    {
        return _list[index];
    }

    /// <summary>
    /// The story score: stages reached summed over all maps.
    /// </summary>
    public static int SumBestStageLevel
    {
        get
        {
            int sum = 0;
            for (int i = 0; i < _list.Count; i++)
                sum += _list[i].ChallengeStageIndex;
            return sum;
        }
    }

    /// <summary>
    /// Masks from the challenge open once the last stage of the first map has been reached.
    /// </summary>
    public static bool isChallengeableGetMask
    {
        get { return _list[0].ChallengeStageIndex >= _list[0].stages.Count; }
    }

    /// <summary>
    /// One line per map with its ChallengeStageIndex.
    /// </summary>
    public static string SaveChallengeableMapStages()
    {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < _list.Count; i++)
            strBuilder.AppendLine(_list[i].ChallengeStageIndex.ToString());
        return strBuilder.ToString();
    }

    /// <summary>
    /// Also sets a new player's progress: map 0, stage 1.
    /// </summary>
    public static void Load(string text)
    {
        string[] rows = text.Split('\n');
        _list = new List<DataMap>();
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            string[] cols = rows[i].Split('\t');
            int mapIndex = int.Parse(cols[0]);
            if (mapIndex == _list.Count)
                _list.Add(new DataMap(mapIndex, cols[1]));
            _list[mapIndex].stages.Add(new DataStage(cols));
        }
        CurrentMap = _list[0];
        ChallengeableMap = _list[0];
        _list[0].ChallengeStageIndex = 1;
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton with the quest table (Data/quest, QuestData's 14 columns) grouped by quest type and
/// ordered by level, the player's level per type, and the texts and icons of each type.
/// </summary>
public class QuestDataManager : MonoBehaviour
{
    // Quest types, in the order of the quest cards.
    public const int CHALLENGE = 0;
    public const int COPPER_IS_GOD = 1;
    public const int PLAY_TYPE = 2;
    public const int CLAN_RANK = 3;
    public const int ADS_WATCH = 4;

    static QuestDataManager instance;
    public static QuestDataManager Instance { get { return instance; } }

    public Dictionary<int, List<QuestData>> QuestDic = new Dictionary<int, List<QuestData>>();
    // Level of the next quest of each type; one past the last when the type is finished.
    public Dictionary<int, int> LevelIndexByQuestTypeDic = new Dictionary<int, int>();
    public Dictionary<int, string> QuestTitleStringByQuestTypeDic = new Dictionary<int, string>
    {
        { CHALLENGE, "Story" }, { COPPER_IS_GOD, "Challenge" }, { PLAY_TYPE, "Play" }, { CLAN_RANK, "Rank" }, { ADS_WATCH, "Videos" }
    };
    public Dictionary<int, string> QuestStringFormByQuestTypeDic = new Dictionary<int, string>
    {
        { CHALLENGE, "Story: {0}" }, { COPPER_IS_GOD, "Challenge: {0}" }, { PLAY_TYPE, "{0}" }, { CLAN_RANK, "Rank: {0}" }, { ADS_WATCH, "Videos: {0}" }
    };
    public List<Sprite> SpriteByQuestTypeList;
    public GameObject BtnQuestClear;

    void Awake()
    {
        if (instance != null)
            return;
        instance = this;

        SpriteByQuestTypeList = new List<Sprite>(Resources.LoadAll<Sprite>("Sprite/quest"));
        // A new player starts every type at level 0.
        for (int type = 0; type < 5; type++)
        {
            QuestDic[type] = new List<QuestData>();
            LevelIndexByQuestTypeDic[type] = 0;
        }
        string[] rows = Resources.Load<TextAsset>("Data/quest").text.Split('\n');
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            QuestData quest = new QuestData(rows[i].Split('\t'));
            QuestDic[quest.questType].Add(quest);
        }
    }
}

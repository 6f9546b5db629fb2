/*
 * Builds one quest object per PLAY_TYPE row of the quest table and starts the one at the player's
 * level. Awake reads QuestDataManager.Instance, which must already be set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One play-type quest per level of the PLAY_TYPE quest table; needs QuestDataManager awake first.
/// </summary>
public class PlayTypeQuestDataManager : MonoBehaviour
{
    private static PlayTypeQuestDataManager instance;
    public static PlayTypeQuestDataManager Instance { get { return instance; } }

    public List<PlayTypeQuest> playTypeQuestList = new List<PlayTypeQuest>();

    void Awake()
    {
        if (instance != null)
            return;
        instance = this;
        int count = QuestDataManager.Instance.QuestDic[QuestDataManager.PLAY_TYPE].Count;
        for (int i = 0; i < count; i++)
        {
            playTypeQuestList.Add(new BoxOpenQuest());
        }
    }

    public void PlayCurrentIndexQuest()
    {
        int level = QuestDataManager.Instance.LevelIndexByQuestTypeDic[QuestDataManager.PLAY_TYPE];
        // A finished type's level is one past the last, so the clamp starts the last quest; for
        // example, level 3 with three quests gives index 2.
        playTypeQuestList[Mathf.Clamp(level, 0, playTypeQuestList.Count - 1)].Play();
    }
}

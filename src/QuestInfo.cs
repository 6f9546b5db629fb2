/*
 * Fills the quest detail panel for the entry a QuestList is showing. Init copies that entry's
 * QuestData and writes the icon, title, description, progress text, fill bar, rewards and reward
 * button color. The progress helpers read live values from game singletons when Init runs, so the
 * panel is a snapshot until Init is called again. qdm is cached in Awake and must be set before
 * Init runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestInfo : MonoBehaviour
{
    [SerializeField] private Image questMarkImg;
    [SerializeField] private Text titleText;
    [SerializeField] private Text questInfoText;
    [SerializeField] private Text questStatusText;
    [SerializeField] private Image questStatusBarImg;
    [SerializeField] private Text rewardCoinText;
    [SerializeField] private Text rewardDiaText;
    [SerializeField] private Text rewardMaskTokenText;
    [SerializeField] private Text rewardExpText;
    [SerializeField] private Image rewardBtnImg;
    [Space]
    [SerializeField] private Color ClearColor = Color.cyan;
    [Space]
    [SerializeField] private Color UnclearColor = Color.gray;

    private QuestData questData;
    private QuestDataManager qdm;

    private void Awake()
    {
        qdm = QuestDataManager.Instance;
    }

    private void UkLog(object obj)
    {
    }

    #region Quest Info

    public void Init(QuestList questList)
    {
        questData = questList.questData;
        questMarkImg.sprite = QuestDataManager.Instance.SpriteByQuestTypeList[questData.questType];
        titleText.text = GetTitleString();
        questInfoText.text = GetSubTitleString();
        questStatusText.text = GetStatusString();
        questStatusBarImg.fillAmount = GetNowStatusFloat();
        rewardCoinText.text = LocalizeManager.GetNumText(questData.rewardCoin);
        rewardDiaText.text = questData.rewardDia.ToString();
        rewardMaskTokenText.text = questData.rewardMaskToken.ToString();

        #region rewardExpText

        // Reward exp is shown either as levels gained or as a share of the current level. For
        // example, at level 10, if GetLevel on (exp of level 10 + rewardExp) gives 12, plusLevel
        // is 2 and the localized level-up format is used. If it gives 10, the text is GetExpRate
        // formatted as a two-decimal percent.
        long rewardExpFromData = questData.rewardExp;

        int originLevel = GameManager.Instance.Level;

        int plusLevel = GameManager.Instance.GetLevel(
            (GameManager.Instance.GetExpByLevel(originLevel)) + rewardExpFromData
            ) - originLevel;

        if (plusLevel >= 1)
        {
            rewardExpText.text = string.Format(
                LocalizeManager.instance.GetString(296),
                plusLevel
            );
        }
        else
        {
            rewardExpText.text = string.Format(
                "{0}",
                GameManager.Instance.GetExpRate(rewardExpFromData, originLevel).ToString("P2")
            );
        }
        #endregion
        // The button color comes from the entry's own IsCleared, so it matches the reward check
        // QuestManager uses.
        UpdateRwdBtnColorByClearedQuest(questList.IsCleared());
    }

    private string GetTitleString()
    {
        string translatedStr = LocalizeManager.instance.GetString(434);
        // The stored level index is clamped into this type's quest list. Once the index passes the
        // last quest, the title keeps showing the last index.
        int levelIndex = Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[questData.questType], 0, qdm.QuestDic[questData.questType].Count - 1);
        string questTitle = qdm.QuestTitleStringByQuestTypeDic[questData.questType];
        return string.Format(
            translatedStr,
            questTitle,
            levelIndex
        );
    }



    /// <summary>
    /// Play-type details take the target number as their format argument. Other types put the
    /// localized detail into a per-type format string from QuestDataManager.
    /// </summary>
    private string GetSubTitleString()
    {
        string contents = string.Empty;
        if (questData.questType == QuestDataManager.PLAY_TYPE)
        {
            contents = string.Format(
            questData.localizedQuestDetailDic[LocalizeManager.instance.currentLanguage],
            questData.needNum
        );
        }
        else
        {
            contents =
          string.Format(
              qdm.QuestStringFormByQuestTypeDic[questData.questType],
              questData.localizedQuestDetailDic[LocalizeManager.instance.currentLanguage]
          );
        }
        
        return contents;
    }

    /// <summary>
    /// Returns the current value that needNum is compared against, taken from a different game
    /// source per quest type. Unknown types give 0.
    /// </summary>
    private long GetNowNumForNeedNum()
    {
        long res = 0;
        int levelIndex = Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[questData.questType], 0, qdm.QuestDic[questData.questType].Count - 1);
        switch (questData.questType)
        {
            case QuestDataManager.CHALLENGE:
                res = DataMap.GetAt(levelIndex).ChallengeStageIndex;
                break;
            case QuestDataManager.COPPER_IS_GOD:
                // Below that cap, the count is BestLevel minus one, floored at 0; for example,
                // BestLevel 57 gives 56.
                if (DataChallenge.BestLevel.Equals(200)) // 만약 200층을 깼으면
                {
                    res = Mathf.Clamp(DataChallenge.BestLevel, 0, DataChallenge.BestLevel);
                }
                else
                {
                    res = Mathf.Clamp(DataChallenge.BestLevel - 1, 0, DataChallenge.BestLevel);
                }
                break;
            case QuestDataManager.PLAY_TYPE:
                // If the clamped index runs past the play-type quest list, it steps back one to
                // stay inside a list that is one shorter.
                if (levelIndex >= PlayTypeQuestDataManager.Instance.playTypeQuestList.Count)
                {
                    levelIndex--;
                }
                res = PlayTypeQuestDataManager.Instance.playTypeQuestList[levelIndex].GetQuestNumForNeedNum();
                break;
            case QuestDataManager.CLAN_RANK:
                res = GameManager.Instance.ChallengeRank;
                break;
            case QuestDataManager.ADS_WATCH:
                res = UnityAdsController.showCount;
                break;
            default:
                res = 0L;
                break;
        }
        return res;
    }

    private string GetStatusString()
    {
        string baseString = LocalizeManager.instance.GetString(435);
        // Format arguments are the percent with one decimal, the current value and the target.
        return string.Format(
            baseString,
            GetNowPercent().ToString("F1"),
            GetNowNumForNeedNum().ToString(),
            questData.needNum
        );
    }

    private float GetNowPercent()
    {
        return GetNowStatusFloat() * 100;
    }

    /// <summary>
    /// Progress is current over target. Clan rank counts lower as better, so its ratio is inverted.
    /// For example, needNum 100 with rank 400 gives 0.25, and rank 50 gives 2, which the clamp
    /// turns into 1.
    /// </summary>
    private float GetNowStatusFloat()
    {
        long nowNum = GetNowNumForNeedNum();
        float percent = (float)nowNum / (float)questData.needNum;

        if (questData.questType.Equals(QuestDataManager.CLAN_RANK))
        {
            percent = (float)questData.needNum / (float)nowNum;
        }
        if (questData.questType.Equals(QuestDataManager.COPPER_IS_GOD))
        {
            percent = (float)nowNum / (float)questData.needNum;
        }

        return Mathf.Clamp(percent, 0f, 1f);
    }

    private void UpdateRwdBtnColorByClearedQuest(bool isCleared)
    {
        rewardBtnImg.color = isCleared ? ClearColor : UnclearColor;
    }
    #endregion
}

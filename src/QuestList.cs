/*
 * Represents one swiper entry per quest type. The index from Init becomes questType, and UiUpdate
 * shows the level title, a progress or description line, the icon and the reward button color.
 * While selected, the entry scales toward full size each frame, and Go routes selection through
 * QuestManager. IsCleared decides whether the current quest can be claimed and is also called by
 * QuestManager and QuestInfo. MoveNextQuest reloads the entry from QuestDataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DuoNET;

public class QuestList : SwiperListBase
{
    [SerializeField] private Text levelText;
    [SerializeField] private Text questContentsText;
    [SerializeField] private Image questIcon;
    [Space]
    [SerializeField] private Image rewardBtnImg;


    /// <summary>
    /// These are the target scales that Update eases toward; they are set in Awake.
    /// </summary>
    private Vector2 unselectedScale;
    private Vector2 selectedScale;

    [SerializeField]
    private Color unableColor;
    [SerializeField]
    private Color ableColor;


    /// <summary>
    /// Start replaces this serialized reference with QuestManager's panel.
    /// </summary>
    [SerializeField] private QuestInfo questInfo;

    [SerializeField] private int questType;

    public QuestData questData;
    private QuestDataManager qdm;

    private void Awake()
    {
        qdm = QuestDataManager.Instance;
        unselectedScale = new Vector2(0.6f, 0.6f);
        selectedScale = new Vector2(1.0f, 1.0f);
    }
    private void Start()
    {
        questInfo = QuestManager.Instance.questInfo;
    }


    /// <summary>
    /// Each frame moves 20% of the remaining distance, so the easing speed depends on frame rate.
    /// </summary>
    private void Update()
    {
        if (mIsSelect)
        {
            transform.localScale = Vector2.Lerp(transform.localScale, selectedScale, 0.2f);
        }
        else transform.localScale = Vector2.Lerp(transform.localScale, unselectedScale, 0.2f);
    }
    /// <summary>
    /// The swiper index doubles as the quest type, so child order must match the quest type
    /// numbering.
    /// </summary>
    public override void Init(int index)
    {
        base.Init(index);
        questType = index;
    }

    public virtual void UiUpdate(QuestData questData)
    {
        // questData must be assigned before the helpers run, because GetNowNumForNeedNum reads
        // questData.questType.
        this.questData = questData;
        questIcon.sprite = qdm.SpriteByQuestTypeList[questType];
        levelText.text = GetTitleString();
        questContentsText.text = GetQuestContentsString();
        UpdateRwdBtnColor();
    }

    private string GetTitleString()
    {
        string translatedStr = LocalizeManager.instance.GetString(434);
        int levelIndex = Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[questType], 0, qdm.QuestDic[questType].Count - 1);
        string questTitle = qdm.QuestTitleStringByQuestTypeDic[questType];
        return string.Format(
            translatedStr,
            questTitle,
            levelIndex
        );
    }

    /// <summary>
    /// Play-type entries show the detail text. The other four known types show "current / target",
    /// and unknown types leave the line empty.
    /// </summary>
    private string GetQuestContentsString()
    {
        string contents = string.Empty;
        switch (questType)
        {
            case QuestDataManager.CHALLENGE:
                contents = string.Format(
                "{0} / {1}",
                GetNowNumForNeedNum(),
                questData.needNum
            );
                break;

            case QuestDataManager.COPPER_IS_GOD:
                contents = string.Format(
                "{0} / {1}",
                GetNowNumForNeedNum(),
                questData.needNum
            );
                break;

            case QuestDataManager.PLAY_TYPE:
                contents = GetQuestDetailString();
                break;
            case QuestDataManager.CLAN_RANK:
                contents = string.Format(
                "{0} / {1}",
                GetNowNumForNeedNum(),
                questData.needNum
            );
                break;
            case QuestDataManager.ADS_WATCH:
                contents = string.Format(
                "{0} / {1}",
                GetNowNumForNeedNum(),
                questData.needNum
            );
                break;
            default:
                break;
        }
        return contents;
    }

    private long GetNowNumForNeedNum()
    {
        long res = 0;

        // The index comes from questData's type while the switch uses the questType field; both
        // agree when the data came from QuestDic for this entry's type.
        int levelIndex = Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[questData.questType], 0, qdm.QuestDic[questData.questType].Count - 1);

        switch (questType)
        {
            case QuestDataManager.CHALLENGE:
                res = DataMap.GetAt(levelIndex).ChallengeStageIndex;
                break;
            case QuestDataManager.COPPER_IS_GOD:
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

    private string GetQuestDetailString()
    {
        if (questType.Equals(QuestDataManager.PLAY_TYPE))
        {
            return string.Format(
                questData.localizedQuestDetailDic[LocalizeManager.instance.currentLanguage],
                questData.needNum
            );
        }
        else
        {
            return string.Format(
              qdm.QuestStringFormByQuestTypeDic[questType],
              questData.localizedQuestDetailDic[LocalizeManager.instance.currentLanguage]
          );
        }
    }

    /// <summary>
    /// True while the stored level index still points inside this type's quest list, meaning an
    /// unclaimed quest remains. For a list of 5, indices 0 to 4 give true and 5 gives false.
    /// </summary>
    private bool IsMoreQuestByQuestData()
    {
        QuestDataManager qdm = QuestDataManager.Instance;
        bool isMoreQuest = qdm.QuestDic[questType].Count - 1 >= QuestDataManager.Instance.LevelIndexByQuestTypeDic[questType];
        return isMoreQuest;
    }

    public bool IsCleared()
    {
        if (!IsMoreQuestByQuestData())
        {
            return false;
        }
        // Clan rank counts only once total users reach 10000. It then clears when the rank is at
        // or below the target; for example, needNum 100 with rank 80 clears. Every other type
        // clears when current reaches or passes the target.
        if (questType == QuestDataManager.CLAN_RANK)
        {
            if (GameManager.Instance.TotalUserNum < 10000f)
            {
                return false;
            }
            return (GetNowNumForNeedNum() <= questData.needNum);
        }
        return (GetNowNumForNeedNum() >= questData.needNum);
    }





    public override void Select()
    {
        // Redraws with the stored questData, then recolors the button.
        base.Select();
        UiUpdate(questData);
        UpdateRwdBtnColor();
    }

    public override void Unselect()
    {
        base.Unselect();
    }


    public override void Go()
    {
        Select();
        // Selects first, then tells the manager which swiper index to move to.
        QuestManager.Instance.Go(index);
    }


    public void UpdateRwdBtnColor()
    {
        rewardBtnImg.color = IsCleared() ? ableColor : unableColor;
    }


    /// <summary>
    /// Reads the stored level index again, so the entry shows whatever quest QuestDataManager holds
    /// at that moment. For play-type quests it also starts the play-type quest at its current
    /// index.
    /// </summary>
    public void MoveNextQuest()
    {
        int levelIndex = Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[questType], 0, qdm.QuestDic[questType].Count - 1);
        UiUpdate(qdm.QuestDic[questType][levelIndex]);
        if (questType == QuestDataManager.PLAY_TYPE)
        {
            PlayTypeQuestDataManager.Instance.PlayCurrentIndexQuest();
        }
    }
}

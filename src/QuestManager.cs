/*
 * Runs the quest page as a singleton swiper that owns each QuestList child. Awake collects the
 * children, sets spacing from screen width, initializes the swiper and selects entry 0. Start
 * waits for that setup before filling every entry from QuestDataManager. Reward claims run through
 * a coroutine guarded by isRewardOnGoing. The detail panel, quest-page button and clear alert pick
 * entries by IsCleared, and entry index and quest type are used as the same number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DuoNET;

public class QuestManager : SwiperManagerBase
{
    static QuestManager instance;
    public static QuestManager Instance { get { return instance; } }

    [SerializeField] private Canvas questInfoCanvas;
    public Canvas thisCanvas;
    public QuestInfo questInfo;

    private QuestDataManager qdm;

    [SerializeField] private GameObject clearAlertObj;

    [SerializeField] List<QuestList> questLists = new List<QuestList>();

    public bool isAwakeDone;
    public bool isStartDone;
    public bool isRewardOnGoing;

    protected void Awake()
    {
        // Only the first instance registers and sets itself up; a later one skips all of Awake.
        if (instance == null)
        {
            instance = this;

            qdm = QuestDataManager.Instance;
            thisCanvas = GetComponent<Canvas>();

            clearAlertObj = qdm.BtnQuestClear;

            // Each SwiperListBase child is expected to also carry a QuestList. Their order sets
            // the index, which becomes the quest type.
            var arr = GetComponentsInChildren<SwiperListBase>();
            foreach (var one in arr)
            {
                questLists.Add(one.GetComponent<QuestList>());
                swiperList.Add(one);
            }

            // For example, a 1080 px wide screen gives space 180 and paddings of -90 and 90.
            space = Screen.width / 6f;
            paddingLeft = (int)(-space * 0.5f);
            paddingRight = (int)(space * 0.5f);

            Init(-1);
            Go(0);

            questInfo = questInfoCanvas.GetComponent<QuestInfo>();
            isAwakeDone = true;
        }
    }

    protected void OnEnable()
    {
        // Requires QuestAlertUpdater.Instance to exist whenever this component is enabled; the
        // handler is removed again in OnDisable.
        QuestAlertUpdater.Instance.OnClickQuestPageButton += QuestUIUpdateByBtnClick;
    }

    protected void OnDisable()
    {
        QuestAlertUpdater.Instance.OnClickQuestPageButton -= QuestUIUpdateByBtnClick;
    }

    /// <summary>
    /// Jumps to the first claimable entry in list order; if none is claimable, it reselects the
    /// current entry.
    /// </summary>
    public void QuestUIUpdateByBtnClick()
    {
        int currIndex = Mathf.Clamp(currentIndex, 0, questLists.Count);
        int decideIndex = -1;
        for (int i = 0; i < questLists.Count; i++)
        {
            if (questLists[i].IsCleared())
            {
                decideIndex = i;
                break;
            }
        }

        if (decideIndex != -1)
        {
            questLists[decideIndex].Go();
        }
        else
        {
            questLists[currIndex].Go();
        }
        
    }

    protected IEnumerator Start()
    {
        // Waits until Awake setup has finished; isStartDone then marks that every entry has been
        // filled.
        yield return new WaitUntil(() => isAwakeDone);
        UiUpdate();
        isStartDone = true;
    }

    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }

    public void UpdateInit()
    {
        int currIndex = Mathf.Clamp(currentIndex, 0, questLists.Count);
        questLists[currIndex].Go();
    }


    public void AdsUIUpdate()
    {
        // Uses the ADS_WATCH type constant directly as the list index.
        questLists[QuestDataManager.ADS_WATCH].Go();
    }

    public void UiUpdate()
    {
        for (int i = 0; i < questLists.Count; i++)
        {
            // Each entry gets the quest at its stored level index, clamped to the last quest once
            // the type is used up.
            int levelIndex = Mathf.Clamp(qdm.LevelIndexByQuestTypeDic[i], 0, qdm.QuestDic[i].Count - 1);
            questLists[i].UiUpdate(qdm.QuestDic[i][levelIndex]);
        }
    }

    public void OnClickShowQuestInfo()
    {
        int currIndex = Mathf.Clamp(currentIndex, 0, questLists.Count);

        // The panel opens only while the current type still has a quest left; otherwise the
        // localized alert shows.
        if (IsMoreQuestByQuestData())
        {
            questInfoCanvas.enabled = true;
            questInfo.Init(questLists[currIndex]);
        }
        else
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(433));
        }
    }

    public void OnClickRewardBtn()
    {
        // isRewardOnGoing blocks further claims once one has been sent, and nothing in this class
        // resets it.
        if (!isRewardOnGoing)
        {
            StartCoroutine(IeOnClickRewardBtn());
        }

    }

    IEnumerator IeOnClickRewardBtn()
    {
        var index = Mathf.Clamp(currentIndex, 0, questLists.Count);
        var quest = questLists[index];

        // The checks run in a fixed order: clan rank below 10000 users first, then whether a quest
        // remains, then whether the current one is cleared.
        if (quest.questData.questType == QuestDataManager.CLAN_RANK && GameManager.Instance.TotalUserNum < 10000f)
        {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(446));
        }
        else if (qdm.QuestDic[index].Count - 1 >= qdm.LevelIndexByQuestTypeDic[index])
        {
            if (quest.IsCleared())
            {
                // The flag is set before the server call and the view change, so a second click
                // during that sequence is ignored.
                isRewardOnGoing = true;
                NetworkingManager.Instance.QuestComplete(quest.questData);
                quest.MoveNextQuest();
            }
            else
            {
                //진행도가 완료되지 않았을 때
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(432));
            }
        }
        else
        {
            //QuestType의 최대치가 도달했을 때
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(433));
        }
        yield return null;
    }



    private bool IsMoreQuestByQuestData()
    {
        
        QuestDataManager qdm = QuestDataManager.Instance;
        int currIndex = Mathf.Clamp(currentIndex, 0, questLists.Count);
        bool isMoreQuest = qdm.QuestDic[currIndex].Count - 1 >= QuestDataManager.Instance.LevelIndexByQuestTypeDic[currIndex];
        return isMoreQuest;
    }

    public void ShowAlertOfQuest()
    {
        int count = 0;
        for (int i = 0; i < questLists.Count; i++)
        {
            if (questLists[i].IsCleared())
            {
                count++;
            }
        }
        // The alert object shows when at least one entry is claimable.
        clearAlertObj.SetActive(count > 0);
    }

    public QuestList GetQuestListByQuestType(int questType)
    {
        return questLists[questType];
    }
}

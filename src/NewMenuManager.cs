/*
 * Sets up the menu scene: Awake fills the story and challenge rank labels, Start runs one-off
 * scene actions as a coroutine spread over frames, and Update toggles the quit panel. Each rank
 * label shows the rank as a percentage of the total user count plus the formatted rank, or
 * fallback text when there is no rank. The static noticeOn flag, once set here, keeps later Start
 * calls from showing the notice popup again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IgaworksUnityAOS;

public class NewMenuManager : MonoBehaviour
{
    public Text StoryRankTextUi;
    public Text ChallengeRankTextUi;
    public static bool noticeOn = false;

    void Awake()
    {
        // If challenge mode isn't available, the label gets the same text as the unranked case,
        // whatever the rank is.
        if (!DataMap.isChallengeableGetMask)
        {
            ChallengeRankTextUi.text = LocalizeManager.instance.GetString(224);
        }
        else if (GameManager.Instance.ChallengeRank != -1)
        {
            // Float division keeps the fraction, so rank 50 of 2000 users gives 50 / 2000 * 100 =
            // 2.5, shown as "2.50". The "N0" rank is put into string 201, and that result becomes
            // the second argument of string 214.
            ChallengeRankTextUi.text = 
                string.Format(LocalizeManager.instance.GetString(214), ((float)GameManager.Instance.ChallengeRank / (float)GameManager.Instance.TotalUserNum * 100).ToString("N2"), string.Format(LocalizeManager.instance.GetString(201), GameManager.Instance.ChallengeRank.ToString("N0")));
        }
        else
        {
            ChallengeRankTextUi.text = LocalizeManager.instance.GetString(224);
        }

        if (GameManager.Instance.StoryRank != -1)
        {
            StoryRankTextUi.text =
                string.Format(LocalizeManager.instance.GetString(214), ((float)GameManager.Instance.StoryRank / (float)GameManager.Instance.TotalUserNum * 100).ToString("N2"), string.Format(LocalizeManager.instance.GetString(201), GameManager.Instance.StoryRank.ToString("N0")));
        }
        else
        {
            StoryRankTextUi.text = LocalizeManager.instance.GetString(224);
        }


    }
    // Use this for initialization
    IEnumerator Start()
    {
        // Waits one frame before running the checks below.
        yield return null;

        // Opens the nickname page only when no nickname is set and the current stage index is past
        // 5.
        if( string.IsNullOrEmpty( GameManager.Instance.nickname ) &&
            DataMap.CurrentMap.CurrentStageIndex > 5 )
        {
            PageManager.Instance.Select("Nickname");
        }

        GameManager.Instance.BgmNormal();

        if (!noticeOn)
        {
            noticeOn = true;
            IgaworksUnityPluginAOS.LiveOps.showPopUp("notice");
        }
        
        //스토리 튜토리얼 체크
        GameManager.Instance.TutorialCheckInMenuScene();

        yield return null;

        if (DataObtainMask.isChangedMaskOption)
        {
            // The flag is cleared before the save request, so this save is sent once per change.
            DataObtainMask.isChangedMaskOption = false;
            NetworkingManager.Instance.SaveObtainMaskAndBox(0, 0, 0, 0, 0, 0, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //	안드로이드 백키
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape, which is the Android back key, flips the quit confirmation panel between
            // shown and hidden.
            GameManager.Instance.quitConfirmPanelObj.SetActive(!GameManager.Instance.quitConfirmPanelObj.activeInHierarchy);
        }
    }


    public void OpenAutoView()
    {
        // Shows the auto view by enabling its Canvas, not by activating its GameObject.
        AutoManager.Instance.GetComponent<Canvas>().enabled = true;
    }
}

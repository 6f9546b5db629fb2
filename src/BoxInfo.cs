/*
 * Fills and drives the box info popup. SetForShop and SetForOther both call CommonSet for the
 * reward, exp and type text. SetForOther also keeps the owned box and runs a once-per-second
 * countdown that refreshes the time, the open cost and which open button shows. Each open handler
 * first stops for a mask box when mask storage is full, then opens or shows an ad, and closes
 * through Quit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoxInfo : MonoBehaviour
{
    public Text BtnInfoBuyText;
    public Canvas boxInfoCanvas;

    public Image infoIcon;
    public Text infoChallengeValue;
    public Text infoAddHint;
    public Text[] infoAddValue;
    public Text infoCoinValue;
    public Text infoDiaValue;
    public Text infoMaskTokenValue;
    public Text infoExpValue;
    public Text infoTitle;

    public GameObject btnsForShop;
    public GameObject btnsForOther;

    BoxState currentState;

    public Sprite[] spriteForMaskBox = null;
    public Sprite spriteForPet = null;
    public Sprite spriteForRune = null;

    public Text openingCash;
    public Text openingTime;
    public GameObject btnOpenVideo;
    public GameObject btnOpenDia;
    public GameObject btnOpen;

    DataObtainBox obtainData;
    DataBox data;

    private void Open()
    {
        ObtainMaskManager.Instance.Open(this.obtainData, false);
    }

    /// <summary>
    /// When Cash is below the cost, the cancel sound and an alert play instead of opening, and the
    /// popup still closes. The mask-full return leaves it open.
    /// </summary>
    public void OnClickOpenByDia()
    {
        if (this.obtainData.Data.rewardType == DataBox.RewardType.MASK && this.CheckObtainMask() == false)
        {
            return;
        }

        int need = obtainData.OpenNeedCash;

        if (GameManager.Instance.Cash >= need)
        {
            this.Open();
        }
        else
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(33));
        }

        this.Quit();
    }

    public void OnClickOpenByVideo()
    {
        if (this.obtainData.Data.rewardType == DataBox.RewardType.MASK && this.CheckObtainMask() == false)
        {
            return;
        }

        UnityAdsController.Instance.ShowRewarAds_Boxtime(this.obtainData);

        this.Quit();
    }

    public void OnClickOpen()
    {
        if (this.obtainData.Data.rewardType == DataBox.RewardType.MASK && this.CheckObtainMask() == false)
        {
            return;
        }
        this.Open();

        this.Quit();
    }

    /// <summary>
    /// Returns false, with the cancel sound and an alert, once the mask count has reached its
    /// maximum.
    /// </summary>
    private bool CheckObtainMask()
    {
        if (DataObtainMask.Count >= DataObtainMask.MaxCount)
        {
            GameManager.Instance.audioCancel.Play();
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(44));
            return false;
        }
        return true;
    }

    /// <summary>
    /// If the reward exp would reach at least one level-up, the exp line shows that count.
    /// Otherwise it shows the gain as a percentage of the current level with two decimals.
    /// </summary>
    private void CommonSet(int challengeLevel)
    {
        boxInfoCanvas.enabled = true;
        openingTime.text = LocalizeManager.instance.GetString(295);

        infoIcon.sprite = data.sprite;

        infoDiaValue.text = data.rewardCash.ToString("N0");
        infoCoinValue.text = LocalizeManager.GetNumText(data.rewardCoin(challengeLevel));
        infoMaskTokenValue.text = data.rewardToken.ToString("N0");

        long expTemp = data.rewardExp(challengeLevel);

        var levelUpNum = GameManager.Instance.GetLevelUpNum(GameManager.Instance.Exp + expTemp);

        if (levelUpNum >= 1)
        {
            infoExpValue.text = string.Format(LocalizeManager.instance.GetString(296), levelUpNum);
        }
        else
        {
            infoExpValue.text = string.Format("{0}", GameManager.Instance.GetExpRate(expTemp, GameManager.Instance.Level).ToString("P2"));
        }

        switch (data.rewardType)
        {
            case DataBox.RewardType.MASK:
                // levelArray needs at least as many entries as infoAddValue.
                string[] levelArray = DataBox.newInfoByLevel(challengeLevel);
                infoChallengeValue.text = string.Format(LocalizeManager.instance.GetString(293), challengeLevel);
                infoTitle.text = string.Format(LocalizeManager.instance.GetString(294), data.gradeRangeStr);
                infoAddHint.text = string.Format(LocalizeManager.instance.GetString(292), data.hasAddValueStr);
                for (int i = 0; i < infoAddValue.Length; i++)
                {
                    infoAddValue[i].text = levelArray[i];
                }
                break;
            // Pet and rune boxes blank only the first two add-value texts.
            case DataBox.RewardType.PET:
                infoIcon.sprite = spriteForPet;
                infoTitle.text = LocalizeManager.instance.GetString(297);
                infoChallengeValue.text = LocalizeManager.instance.GetString(299);
                infoAddHint.text = string.Empty;
                infoAddValue[0].text = string.Empty;
                infoAddValue[1].text = string.Empty;
                break;
            case DataBox.RewardType.RUNE:
                infoIcon.sprite = spriteForRune;
                infoTitle.text = LocalizeManager.instance.GetString(298);
                infoChallengeValue.text = LocalizeManager.instance.GetString(299);
                infoAddHint.text = string.Empty;
                infoAddValue[0].text = string.Empty;
                infoAddValue[1].text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Keeps the owned box so the countdown and the open handlers can read its state, time and
    /// cost.
    /// </summary>
    public void SetForOther(DataObtainBox ob)
    {
        data = ob.Data;
        obtainData = ob;

        CommonSet(ob.ChallengeLevel);

        btnsForOther.SetActive(true);
        btnsForShop.SetActive(false);
        StartCoroutine(CountDown());
    }

    /// <summary>
    /// Shows the shop buttons and price only, with no countdown.
    /// </summary>
    public void SetForShop(DataBox data)
    {
        this.data = data;

        CommonSet(DataChallenge.BuyBoxLevel);

        btnsForOther.SetActive(false);
        btnsForShop.SetActive(true);
        BtnInfoBuyText.text = data.price.ToString("N0");
    }

    public void Quit()
    {
        boxInfoCanvas.enabled = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// Only OPENING and OPENED change the buttons; any other state leaves them as they were.
    /// </summary>
    private void UpdateState()
    {
        currentState = obtainData.State;

        switch (currentState)
        {
            case BoxState.OPENING:
                btnOpen.SetActive(false);
                btnOpenDia.SetActive(true);
                btnOpenVideo.SetActive(false);
                break;
            case BoxState.OPENED:
                btnOpen.SetActive(true);
                btnOpenDia.SetActive(false);
                btnOpenVideo.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Uses real seconds. The buttons update only when the box state differs from the last one
    /// seen.
    /// </summary>
    IEnumerator CountDown()
    {
        while (true)
        {
            openingTime.text = ObtainBox.timeToString(obtainData.RemainTime);
            openingCash.text = obtainData.OpenNeedCash.ToString("N0");

            if (obtainData.State != currentState)
            {
                UpdateState();
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }
}

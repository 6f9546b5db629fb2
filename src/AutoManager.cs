/*
 * Runs the automatic stage loop. It keeps a single live instance, places the character and four
 * walls from camera viewport points, builds the skill slot row, and spawns waves of pooled blocks
 * for the current stage. The Block class raises and lowers boxCount as blocks spawn and leave.
 * CheckStageClear polls that count once per real second, and when it is zero and no wave is still
 * spawning, StageClear sends the coin and exp rewards and starts a new wave. Side coroutines
 * rotate tips, force garbage collection and pull stray blocks back into view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoManager : MonoBehaviour
{
    public Text rewardText = null;
    public Text expRewardText = null;
    public Text mapTitle = null;

    /// <summary>
    /// Backing field for Instance; set by the first AutoManager to wake.
    /// </summary>
    static AutoManager instance;

    public static AutoManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (AutoManager.instance == null)
        {
            AutoManager.instance = this;
        }
        else
        {
            // A later copy destroys its whole object, so Instance keeps pointing at the first
            // manager.
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Holds every slot object SettingSkills creates, both filled and empty, so the next rebuild
    /// can destroy them all.
    /// </summary>
    List<GameObject> iconList = new List<GameObject>();

    /// <summary>
    /// Stored in PlayerPrefs with a default of slot 0. The setter saves at once, so the chosen auto
    /// skill survives a restart.
    /// </summary>
    int useAutoSkillIndex
    {
        get
        {
            return PlayerPrefs.GetInt("useAutoSkillIndex", 0);
        }
        set
        {
            PlayerPrefs.SetInt("useAutoSkillIndex", value);
            PlayerPrefs.Save();
        }
    }

    public GameObject noneSkillBtn;
    public SkillIcon skillBtn;
    public List<SkillIcon> skillIconList;
    public GameObject WallLeft;
    public GameObject WallRight;
    public GameObject WallBottom;
    public GameObject WallTop;

    void Start ()
    {
        this.SetUiPos();
        this.SettingSkills();

        if (PetIngameManager.instance.currentPet != null)
        {
            PetIngameManager.instance.currentPet.Ready();
            PetIngameManager.instance.currentPet.Play();
        }

        StartCoroutine(this.TipChangeCoroutine());
        StartCoroutine(IeBlockCheckMakeSureInArea());
    }

    Coroutine gcCheckCoroutine;
    Coroutine stageClearCheckCoroutine;

    /// <summary>
    /// The loops start here rather than in Start, so each re-enable restarts them. CheckStageClear
    /// also spawns a fresh wave on every enable.
    /// </summary>
    private void OnEnable()
    {
        gcCheckCoroutine = StartCoroutine(this.GCCheck());
        stageClearCheckCoroutine = StartCoroutine(this.CheckStageClear());
    }

    private void OnDisable()
    {
        if(gcCheckCoroutine != null)
        {
            StopCoroutine(gcCheckCoroutine);
        }

        if(stageClearCheckCoroutine != null)
        {
            StopCoroutine(stageClearCheckCoroutine);
        }
    }

    /// <summary>
    /// Viewport x and y run from 0 to 1, so 1.3 puts the top wall above the screen. The side walls
    /// sit at the top corners and the bottom wall sits at 15% of the height. Each z is zeroed so
    /// objects stay on the 2D plane.
    /// </summary>
    private void SetUiPos()
    {
        float ratio = (float)MainManager.Instance.mainCamera.pixelWidth / (float)MainManager.Instance.mainCamera.pixelHeight;
        Vector2 screenArea = new Vector2(1000 * ratio, 1000);
        Vector3 cameraPos;
        cameraPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0));
        cameraPos.z = 0;
        MainManager.Instance.charactor.transform.position = cameraPos;

        cameraPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.3f));
        cameraPos.z = 0;
        this.WallTop.transform.position = cameraPos;

        cameraPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0, 1));
        cameraPos.z = 0;
        this.WallLeft.transform.position = cameraPos;

        cameraPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(1, 1));
        cameraPos.z = 0;
        this.WallRight.transform.position = cameraPos;

        cameraPos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.15f));
        cameraPos.z = 0;
        this.WallBottom.transform.position = cameraPos;
        // This overwrites the earlier bottom-center placement, so the character ends up at the
        // bottom wall's point.
        MainManager.Instance.charactor.transform.position = cameraPos;
    }

    public Sprite defaultSkillIconSprite;
    public Image activeSkillIcon;
    public Image activeSkillCollImage;
    public Transform skillIconsParentTf;
    /// <summary>
    /// With UnlockLevel 3 and a skill only in slot 1, the row becomes: empty, icon for slot 1,
    /// empty, then two padding buttons, for 5 in total. If the saved slot has no skill, ActiveIcon
    /// is not called and the default sprite stays.
    /// </summary>
    public void SettingSkills()
    {
        activeSkillIcon.sprite = defaultSkillIconSprite;
        // Removing from the end keeps the remaining indices valid while the list shrinks.
        for (int i = iconList.Count - 1; i >= 0; i--)
        {
            Destroy(iconList[i].gameObject);
            iconList.RemoveAt(i);
        }

        skillIconList.Clear();
        int j = 0;

        for (; j < DataSkill.UnlockLevel; j++)
        {
            DataSkill skill = DataSkill.UsedSkillAt(DeckManager.deckIndex, j);
            if (skill != null)
            {
                var skillIcon = Instantiate(skillBtn, skillIconsParentTf);
                skillIcon.Init(skill, j);
                skillIcon.StartCoolDown();
                this.skillIconList.Add(skillIcon);

                this.iconList.Add(skillIcon.gameObject);

                if (j == this.useAutoSkillIndex)
                {
                    this.ActiveIcon(j);
                }
            }
            else
            {
                this.iconList.Add(Instantiate(this.noneSkillBtn, skillIconsParentTf));
            }
        }

        // Pads with empty buttons up to five slots. No padding is added when UnlockLevel is 5 or
        // more.
        for (; j < 5; j++)
        {
            this.iconList.Add(Instantiate(this.noneSkillBtn, skillIconsParentTf));
        }
    }

    /// <summary>
    /// Copies the selected icon's cooldown fill to the large active icon every frame, or shows 0
    /// when nothing is selected.
    /// </summary>
    void Update ()
    {
        if (SkillIcon.selectedSkillIcon != null)
        {
            activeSkillCollImage.fillAmount = SkillIcon.selectedSkillIcon.coolDownImage.fillAmount;
        }
        else
        {
            activeSkillCollImage.fillAmount = 0;
        }
    }

    /// <summary>
    /// Writes the index only when it changes, which avoids a PlayerPrefs save. selectedSkillIcon
    /// changes only when some slot matches the index; otherwise it keeps its previous value.
    /// </summary>
    public void ActiveIcon(int index)
    {
        if(index != useAutoSkillIndex)
        {
            useAutoSkillIndex = index;
        }

        for (int i = 0; i < skillIconList.Count; i++)
        {
            skillIconList[i].OnOff(skillIconList[i].slot == index);
            if (skillIconList[i].slot == index)
            {
                SkillIcon.selectedSkillIcon = skillIconList[i];
            }

        }

        activeSkillIcon.sprite = SkillIcon.selectedSkillIcon.iconImage.sprite;
        activeSkillCollImage.fillAmount = SkillIcon.selectedSkillIcon.coolDownImage.fillAmount;
    }

    int mBoxCount;

    /// <summary>
    /// The clamp keeps extra decrements from pushing the count below zero, which would stop the
    /// zero check from ever passing.
    /// </summary>
    public int boxCount
    {
        get
        {
            return mBoxCount;
        }
        set
        {
            mBoxCount = Mathf.Clamp(value, 0, int.MaxValue);
        }
    }

    /// <summary>
    /// The first wave runs to completion before polling starts. The wait uses real time, so it
    /// ignores Time.timeScale.
    /// </summary>
    IEnumerator CheckStageClear()
    {
        yield return StartCoroutine(GenBox());

        while (true)
        {
            yield return new WaitForSecondsRealtime(1);
            if (mBoxCount == 0 && !this.isMakingBox)
            {
                StageClear();
            }
        }
    }

    /// <summary>
    /// Starts a wave only when the field is empty and no wave is in progress.
    /// </summary>
    public void GameStart()
    {
        if (this.mBoxCount == 0 && !this.isMakingBox)
        {
            StartCoroutine(this.GenBox());
        }
    }

    /// <summary>
    /// Starts at a base rate of 0.3 and multiplies in each bonus. Example: stage coin 1000, no
    /// mask, CurrentCoinPlus 2 without boost, rune 1, no pet, clan 0 (clamped up to 1) gives 1000 ×
    /// 0.3 × 2 = 600.
    /// </summary>
    public long RewardCoin
    {
        get
        {
            float rewardCoinRate = 0.3f;

            DataObtainMask obtainData = DataObtainMask.UsedMask();

            if (obtainData != null)
            {
                rewardCoinRate *= obtainData.CoinRate;
            }

            if (DataPackage.isOnCoinBoost)
            {
                rewardCoinRate *= DataPoint.CurrentCoinPlus * 3;
            }
            else
            {
                rewardCoinRate *= DataPoint.CurrentCoinPlus;
            }


            rewardCoinRate *= RuneEffectManager.Instance.GetRuneEff(4, "술수");

            if (DataObtainPet.UsedPet() != null)
            {
                if (DataObtainPet.UsedPet().Index == 3)
                {
                    // The pet Value is a percent, so a Value of 20 multiplies the rate by 1.2.
                    rewardCoinRate *= (1 + (DataObtainPet.UsedPet().Value * 0.01f));
                }
            }

            rewardCoinRate *= Mathf.Clamp(ClanManager.coinPlus, 1, 1000);

            // The cast to long truncates any fraction.
            return (long)(DataMap.CurrentMap.CurrentStage.coin * rewardCoinRate);
        }
    }

    /// <summary>
    /// Same scheme as coins, with ×3 for the exp boost and ×2 for the ad boost. Example: stage exp
    /// 500 with both boosts and the other factors at 1 gives 500 × 0.3 × 3 × 2 = 900.
    /// </summary>
    public long RewardExp
    {
        get
        {
            float rewardExpRate = 0.3f;

            DataObtainMask obtainData = DataObtainMask.UsedMask();

            if (obtainData != null)
            {
                rewardExpRate *= obtainData.ExpRate;
            }

            if (DataPackage.isOnExpBoost)
            {
                rewardExpRate *= 3;
            }

            rewardExpRate *= RuneEffectManager.Instance.GetRuneEff(4, "깨달음");

            if (DataObtainPet.UsedPet() != null)
            {
                if (DataObtainPet.UsedPet().Index == 4)
                {
                    rewardExpRate *= (1 + (DataObtainPet.UsedPet().Value * 0.01f));
                }
            }
            if (UnityAdsController.IsAdsBoost)
            {
                rewardExpRate *= 2;
            }
            rewardExpRate *= Mathf.Clamp(ClanManager.expPlus, 1, 1000);

            return (long)(DataMap.CurrentMap.CurrentStage.exp * rewardExpRate);
        }
    }

    public void StageClear()
    {
        // Set before the rewards are sent, so the once-per-second check cannot trigger a second
        // clear while the new wave is spawning.
        this.isMakingBox = true;

        NetworkingManager.Instance.StartAutoSave(this.RewardCoin, 0, 0, this.RewardExp);

        StartCoroutine(GenBox());
    }

    bool isMakingBox;
    WaitForSecondsRealtime waitForCheckBlock;
    Vector3 backPos = new Vector3(0, 4, 0);
    List<Block> genedBlocks = new List<Block>();

    /// <summary>
    /// Refreshes the title and reward labels, then spawns stage.boxNum[k] blocks of each kind k.
    /// Each block appears at a random x along a line just above the top of the screen.
    /// </summary>
    IEnumerator GenBox()
    {
        mapTitle.text = DataMap.CurrentMap.name + " " + DataMap.CurrentMap.CurrentStage.index + LocalizeManager.instance.GetString(77);
        rewardText.text = RewardCoin.ToString("N0");
        expRewardText.text = string.Format("{0}", GameManager.Instance.GetExpRate(this.RewardExp,GameManager.Instance.Level).ToString("P2"));

        Vector3 leftTopPoint = Camera.main.ViewportToWorldPoint(new Vector3(0, 1.1f, 1));
        Vector3 rightTopPoint = Camera.main.ViewportToWorldPoint(new Vector3(1, 1.1f, 1));
        DataMap.DataStage stage = DataMap.CurrentMap.CurrentStage;
        // Non-Timeattack stages read the entry at index minus one from the stage list.
        if (stage.type != "Timeattack")
        {
            stage = DataMap.CurrentMap.stages[stage.index - 1];
        }
        for (int boxIndex = 0; boxIndex < stage.boxNum.Length; boxIndex++)
        {
            // Kind 4 shares pool 3.
            var poolIndex = boxIndex;
            if (boxIndex == 4)
            {
                poolIndex = 3;
            }

            for (int i = 0; i < stage.boxNum[boxIndex]; i++)
            {
                var block = ObjectPoolManager.Instance.blockPoolList[poolIndex].PopObject() as Block;

                // Pooled blocks come back on later waves, so this check keeps each one listed only
                // once.
                if (this.genedBlocks.Contains(block) == false)
                {
                    genedBlocks.Add(block);
                }

                block.Gen(new Vector3(Random.Range(leftTopPoint.x, rightTopPoint.x), leftTopPoint.y));
                // Uses scaled time, so a wave takes several frames and stalls while timeScale is
                // 0.
                yield return new WaitForSeconds(0.005f);
            }
        }
        // Cleared only after the last block is placed; until then the stage cannot clear.
        this.isMakingBox = false;
    }

    /// <summary>
    /// Once per real second, drops blocks that have returned to the pool and moves any block beyond
    /// y ±10 back to (0, 4, 0).
    /// </summary>
    IEnumerator IeBlockCheckMakeSureInArea()
    {
        waitForCheckBlock = new WaitForSecondsRealtime(1);

        while (true)
        {
            if (genedBlocks.Count > 0)
            {
                foreach (var block in genedBlocks.ToArray())
                {
                    if (block.gameObject.activeInHierarchy == false)
                    {
                        // The loop runs over a copy, so every inactive block is removed in one pass.
                        genedBlocks.Remove(block);
                        continue;
                    }

                    if (block.transform.position.y > 10 || block.transform.position.y < -10)
                    {
                        block.transform.position = backPos;
                    }
                }
            }
            yield return waitForCheckBlock;
        }
    }

    /// <summary>
    /// Forces a full collection every 30 scaled seconds while enabled.
    /// </summary>
    IEnumerator GCCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(30);
            System.GC.Collect();
        }
    }

    public Text tipText;

    IEnumerator TipChangeCoroutine()
    {
        while (true)
        {
            // When the tip list is empty the current text stays unchanged.
            if (GameManager.Instance.tipList.Count > 0)
            {
                this.tipText.text = GameManager.Instance.tipList[Random.Range(0, GameManager.Instance.tipList.Count)];
            }
            yield return new WaitForSeconds(10f);
        }
    }
}

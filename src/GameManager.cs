/*
 * Keeps a single manager across scenes. On first Awake it loads every table from Resources
 * "Data/", resets owned boxes, masks and pets to none, and sets Exp to 0. It holds the player's
 * currencies, exp and level, and setting Exp recomputes Level from the level table, so LoadLevel
 * must run first. It also opens scenes, shows alerts, shows the current deck's mask, and sends
 * coupons in a checksummed form, copying back each value that the reply does not set to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DuoNET;

/// <summary>
/// Persistent start of the game: loads every table and the player's data, holds the player's
/// currencies and level, and shows alerts.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    public Text alertText;
    public AudioSource audioBeep;
    public AudioSource audioCancel;
    public AudioSource bgmNormal;
    public GameObject purchaseLoadingPanelObj;
    public GameObject quitConfirmPanelObj;
    public Image maskImage;
    public List<string> tipList = new List<string>();

    public string Token;
    public long Coin;
    public int Cash;
    public int TrollToken;
    public int Level;
    public int RemainPoint;
    public int StoryRank = -1;
    public int ChallengeRank = -1;
    public int TotalUserNum;
    public int MemberNoInDaeriApi;
    public string nickname;
    public int ban_code;

    private long exp;
    public long Exp
    {
        get { return exp; }
        set
        {
            exp = value;
            Level = GetLevel(exp);
        }
    }

    // levelExp[i] is the total exp at the start of level firstLevel + i.
    private List<long> levelExp = new List<long>();
    private int firstLevel;

    void Awake()
    {
        // A later copy destroys itself before loading anything, so the tables are loaded only
        // once.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        DataBox.Load(Table("box"));
        DataBox.LoadCoinAndExpArray(Table("coinexp"));
        DataMap.Load(Table("map"));
        DataChallenge.Load(Table("challenge"));
        DataSkill.Load(Table("skill"));
        DataMask.Load(Table("mask"));
        DataPackage.Load(Table("package"));
        DataRune.Load(Table("rune"));
        LoadLevel(Table("level"));

        // Empty save text gives no owned items, and each deck gets no mask and no pet.
        DataObtainBox.LoadMember(string.Empty);
        DataObtainMask.LoadMember(string.Empty);
        DataObtainPet.LoadMember(string.Empty);
        Exp = 0;

        Token = SystemInfo.deviceUniqueIdentifier;
    }

    static string Table(string name)
    {
        return Resources.Load<TextAsset>("Data/" + name).text;
    }

    void LoadLevel(string text)
    {
        string[] rows = text.Split('\n');
        levelExp.Clear();
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Length < 2)
                continue;
            string[] cols = rows[i].Split('\t');
            // The first row's level number becomes firstLevel. Each later row is taken to be the
            // next level.
            if (levelExp.Count == 0)
                firstLevel = int.Parse(cols[0]);
            levelExp.Add(long.Parse(cols[1]));
        }
    }

    public long GetExpByLevel(int level)
    {
        // Out-of-range levels are clamped to the table. With firstLevel 1 and 50 rows, level 0
        // reads row 0 and level 60 reads row 49.
        return levelExp[Mathf.Clamp(level - firstLevel, 0, levelExp.Count - 1)];
    }

    public int GetLevel(long exp)
    {
        int level = firstLevel;
        // Steps up while the next level's threshold is reached, stopping at the last row. With
        // firstLevel 1, rows 0, 100, 300 and exp 150, it reaches level 2 and stops, since 150 is
        // below 300.
        while (level - firstLevel + 1 < levelExp.Count && exp >= GetExpByLevel(level + 1))
            level++;
        return level;
    }

    public int GetLevelUpNum(long exp)
    {
        // Compared against the stored Level, so this is the number of levels gained before Exp is
        // set.
        return GetLevel(exp) - Level;
    }

    public float GetExpRate(long exp, int level)
    {
        // The given exp is divided by the width of the level. With thresholds 100 and 300 and exp
        // 50, the result is 0.25.
        return (float)exp / (GetExpByLevel(level + 1) - GetExpByLevel(level));
    }

    public void Alert(string msg)
    {
        alertText.text = msg;
        alertText.gameObject.SetActive(true);
    }

    public void StartChallenge()
    {
        SceneManager.LoadScene("Challenge");
    }

    public void StartStory()
    {
        SceneManager.LoadScene("Story");
    }

    public void BgmNormal()
    {
        bgmNormal.Play();
    }

    public void UiUpdateMask()
    {
        DataObtainMask mask = DataObtainMask.UsedMask();
        // A deck with no mask clears the picture.
        maskImage.sprite = mask == null ? null : mask.Data.sprite;
    }

    public void TutorialCheckInMenuScene()
    {
        // The flag is saved before the tutorial page opens, so it appears only once on a device.
        if (PlayerPrefs.GetInt("tutorialStory", 0) == 1)
            return;
        PlayerPrefs.SetInt("tutorialStory", 1);
        PlayerPrefs.Save();
        PageManager.Instance.Select("Tutorial");
    }

    public void CouponSubmit(string code)
    {
        StartCoroutine(IeCouponSubmit(code));
    }

    IEnumerator IeCouponSubmit(string code)
    {
        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", Token);
        form.AddFieldWithChecksum("code", code);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "coupon/use.php", form);
        yield return web;

        JsonIntegratedReturn json = JsonUtility.FromJson<JsonIntegratedReturn>(web.text);
        // Result codes other than 200 and the one shown below change nothing.
        if (json.resultCode == 200)
        {
            // -1 in the reply leaves that value as it was.
            if (json.REMAIN_COIN != -1) { Coin = json.REMAIN_COIN; }
            if (json.REMAIN_CASH != -1) { Cash = json.REMAIN_CASH; }
            if (json.REMAIN_EXP != -1) { Exp = json.REMAIN_EXP; }
            if (json.REMAIN_MASKTOKEN != -1) { TrollToken = json.REMAIN_MASKTOKEN; }
        }
        else if (json.resultCode == 18101101)
        {
            Alert(json.error);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DuoNET;

/// <summary>
/// Its coroutines coordinate only through the ticket counters and the isRequesting flag below.
/// Unity runs all coroutines on the main thread, so these plain fields are read and written without
/// locking.
/// </summary>
public class NetworkingManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; static, so every caller reaches the same object through Instance.
    /// </summary>
    private static NetworkingManager instance;
    /// <summary>
    /// Shown by IeNetworkError for about five seconds before the error scene is loaded.
    /// </summary>
    public GameObject errorAlert;
    /// <summary>
    /// Shown at once by many public methods, and by WatingOtherRequest when three or more requests
    /// are counted. RequestProcess hides it when the count drops below three, and IeNetworkError
    /// hides it before showing the error view.
    /// </summary>
    public GameObject loadingAlert;
    public GameObject daeriAlert;
    /// <summary>
    /// Text that IeNetworkError cycles through dot strings while the error view is up.
    /// </summary>
    public Text errorAlertLoading;

    /// <summary>
    /// Counts requests that have entered WatingOtherRequest and not yet reached RequestProcess, the
    /// one in flight included; it decides when loadingAlert is shown and hidden.
    /// </summary>
    private int requestCount = 0;
    /// <summary>
    /// True from the moment a coroutine gets its turn until RequestProcess runs; while it is set,
    /// no other queued request may proceed.
    /// </summary>
    private bool isRequesting = false;
    /// <summary>
    /// Threshold for loadingAlert: the alert shows once 3 requests are counted and is hidden on
    /// release when 2 or fewer remain.
    /// </summary>
    private const int limitRequestCount = 3;

    /// <summary>
    /// Next ticket to hand out; each call to WatingOtherRequest takes one and increments it.
    /// </summary>
    private int requestOrder = 0;
    /// <summary>
    /// Ticket whose turn it is. It advances once a waiter proceeds, so tickets are served strictly
    /// in the order the requests were started.
    /// </summary>
    private int processOrder = 0;

    /// <summary>
    /// Returns null until an Awake has stored an instance.
    /// </summary>
    public static NetworkingManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Keeps the first instance and destroys the GameObject of any later copy. The check uses
    /// Unity's object truth test, which is false once the stored object has been destroyed, so
    /// after IeNetworkError destroys every object, a manager in the next scene becomes the
    /// instance.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// Frees the slot held since WatingOtherRequest. Every coroutine that waited must reach exactly
    /// one RequestProcess overload; otherwise isRequesting stays true, all later requests wait
    /// forever and requestCount stays high. Example: with 3 counted, release leaves 2 and hides
    /// loadingAlert; with 5 counted, release leaves 4 and the alert stays up.
    /// </summary>
    void RequestProcess()
    {
        isRequesting = false;

        requestCount--;
        if (requestCount < limitRequestCount)
        {
            loadingAlert.SetActive(false);
        }
    }

    /// <summary>
    /// Shared reply handler. It frees the slot first, which lets the success callback start new
    /// requests. It then reads resultCode either from a MiniJson dictionary (isDic true) or from
    /// JsonIntegratedReturn (isDic false), and dispatches on the code. Only the typed path copies
    /// server balances into GameManager, so callers on the dictionary path read the fields they
    /// need in their own callback.
    /// </summary>
    void RequestProcess(string result, bool isDic = true, UnityAction<string> action = null)
    {
        // Freed before parsing, so a parse failure, an error code or a throwing callback still
        // releases the queue.
        RequestProcess();
        int resultCode;

        try
        {
            if (isDic)
            {
                // If the top level is not a JSON object, the as cast yields null, and if the
                // resultCode key is missing, the lookup throws; either exception ends in the catch
                // below.
                Dictionary<string, object> jObj = MiniJson.Deserialize(result) as Dictionary<string, object>;
                // Converting with ToString and then TryParse accepts the code whether it arrives
                // as a JSON number or as a numeric string.
                if (!int.TryParse(jObj["resultCode"].ToString(), out resultCode))
                {
                    NetworkError();
                }
            }
            else
            {
                JsonIntegratedReturn json = JsonUtility.FromJson<JsonIntegratedReturn>(result);
                resultCode = json.resultCode;
                // Server balances are applied only for 200 or 201, and a field equal to -1 leaves
                // its GameManager or DeckManager value unchanged. Example: REMAIN_COIN 750 with
                // REMAIN_CASH -1 sets Coin to 750 and keeps the locally adjusted Cash.
                if (resultCode == 200 || resultCode == 201)
                {
                    if (json.REMAIN_COIN != -1) { GameManager.Instance.Coin = json.REMAIN_COIN; }    
                    if (json.REMAIN_CASH != -1) { GameManager.Instance.Cash = json.REMAIN_CASH; }
                    if (json.REMAIN_EXP != -1) { GameManager.Instance.Exp = json.REMAIN_EXP; }    
                    if (json.REMAIN_MASKTOKEN != -1) { GameManager.Instance.TrollToken = json.REMAIN_MASKTOKEN; }   
                    if (json.story_rank != -1) { GameManager.Instance.StoryRank = json.story_rank; }   
                    if (json.challenge_rank != -1) { GameManager.Instance.ChallengeRank = json.challenge_rank; }   
                    if (json.max_deck_index != -1) { DeckManager.maxDeckIndex = json.max_deck_index; }
                }
                else if (resultCode == 18101101)
                {
                    // For this code the server's own error text is shown, and the switch below
                    // then does nothing more; on the dictionary path the same code shows no alert.
                    GameManager.Instance.Alert(json.error);
                }
            }
        }
        catch (Exception e)
        {
            // Any exception from parsing or from the balance updates is logged and turned into the
            // error screen. Returning here keeps the switch from running without a parsed code.
            Debug.Log(e.ToString());
            NetworkError();
            return;
        }

        // Codes 200 and 201 count as success and run the caller's callback with the raw reply
        // text. The callback runs outside the try, so its own exceptions are not turned into
        // NetworkError. The other listed codes pass a localized string to NetworkError or show an
        // alert, and every remaining code, 450 to 452 included, goes to NetworkError.
        switch(resultCode)
        {
            case 18101101:
                break;
            case 200:
            case 201:
                if (action != null) { action.Invoke(result); }
                break;
            case 501: NetworkError(LocalizeManager.instance.GetString(443)); break;
            case 896: NetworkError(LocalizeManager.instance.GetString(444)); break;
            case 897: NetworkError(LocalizeManager.instance.GetString(444)); break;
            // Both codes clear the load id and password inputs that IeMigrationLoad reads, and
            // show an alert instead of the error screen, so the current scene stays loaded.
            case 898:
                SettingManager.instance.input_load_id.text = string.Empty;
                SettingManager.instance.input_load_pw.text = string.Empty;
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(424));
                break;
            case 899:
                SettingManager.instance.input_load_id.text = string.Empty;
                SettingManager.instance.input_load_pw.text = string.Empty;
                GameManager.Instance.Alert(LocalizeManager.instance.GetString(425));
                break;
            case 18101901:
                NetworkError(LocalizeManager.instance.GetString(442));
                break;
            case 450:
            case 451:
            case 452:
            default:
                NetworkError();
                break;
        }
    }

    /// <summary>
    /// Public entry, so any caller can trigger the error screen; it runs as a coroutine because it
    /// waits about five seconds before tearing the scene down.
    /// </summary>
    public void NetworkError(string msg = "")
    {
        StartCoroutine(IeNetworkError(msg));
    }
    IEnumerator IeNetworkError(string msg = "")
    {
        loadingAlert.SetActive(false);
        errorAlert.SetActive(true);

        // Ten steps of 0.5 seconds give about five seconds. Index i % 4 cycles the four strings:
        // for example, i = 5 shows "..", and the last step, i = 9, leaves ".." on screen.
        string[] dots = { ".", "..", "...", string.Empty };
        for(int i=0;i< 10;i++)
        {
            errorAlertLoading.text = dots[i%dots.Length];
            yield return new WaitForSeconds(0.5f);
        }
        errorAlert.SetActive(false);
        // Every active GameObject found is destroyed, this manager included. Destroy takes effect
        // at the end of the frame, so the resets and the scene load below still run in this step.
        GameObject[] gameObjs = FindObjectsOfType<GameObject>();
        foreach (var obj in gameObjs)
        {
            Destroy(obj);
        }
        // Static rune state outlives the scene change, so it is reset here before the error scene
        // loads.
        DataRune.indexCount = 0;
        RuneManager.dataObtainRuneList.Clear();
        RuneManager.dataRuneList.Clear();
        SceneManager.LoadScene("NetworkingError");
    }

    /// <summary>
    /// Ticket lock that runs requests one at a time. The caller takes a ticket and counts itself in
    /// requestCount, then waits until no request is in flight and its ticket is the one being
    /// served. Callers yield return this coroutine, so everything after that line in the caller
    /// runs only once it holds the slot.
    /// </summary>
    IEnumerator WatingOtherRequest()
    {
        // Counted before waiting, so requests still in the queue already raise the count that
        // decides loadingAlert.
        requestCount++;
        int myOrder = requestOrder++;

        // Both conditions are needed: the ticket check keeps the starting order, and isRequesting
        // stops the next ticket while the current request still waits for its reply.
        yield return new WaitUntil(()=> { return !isRequesting && myOrder == processOrder; });

        // Example: three requests started together reach counts 1, 2 and 3; when the first one
        // gets its turn the count is 3, so the alert shows.
        if (requestCount >= limitRequestCount)
        {
            loadingAlert.SetActive(true);
        }
        // Taking the slot and advancing processOrder together means the next ticket gets its turn
        // only after this one calls RequestProcess.
        isRequesting = true;
        processOrder++;
    }

    public void FindClan()
    {
        StartCoroutine(IeFindClan());
    }

    /// <summary>
    /// Reads the list of clans that can be joined. It frees the slot with the plain overload and
    /// checks the code itself, so only 200 and 18101101 lead anywhere; other codes do not open the
    /// error screen.
    /// </summary>
    IEnumerator IeFindClan()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/join.list.php", form);
        yield return web;

        RequestProcess();

        JsonClanList json = JsonUtility.FromJson<JsonClanList>(web.text);
        Debug.Log(web.text);
        Debug.Log(web.error);
        if (json.resultCode == 200)
        {
            ClanManager.Instance.FindOpenCallback(json);
        }
        else if(json.resultCode == 18101101)
        {
            GameManager.Instance.Alert(json.error);
        }
    }

    public void LoadClan()
    {
        StartCoroutine(IeLoadClan());
    }

    /// <summary>
    /// Loads the player's clan, sending prevChatId from ClanManager. Like IeFindClan, it checks
    /// codes itself: on 18101101 it shows the server text and switches the clan view to its no-clan
    /// state.
    /// </summary>
    IEnumerator IeLoadClan()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("prev_chat_id", ClanManager.Instance.prevChatId);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/get.php", form);
        yield return web;

        RequestProcess();

        JsonClan json = JsonUtility.FromJson<JsonClan>(web.text);
        if (json.resultCode == 200)
        {
            ClanManager.Instance.LoadCallback(json);
        }
        else if(json.resultCode == 18101101)
        {
            GameManager.Instance.Alert(json.error);
            ClanManager.Instance.NoClanUpdate();
        }
    }

    public void ClanDonate(int needCash)
    {
        // The loading alert is shown at once, before the request may have to wait for its turn;
        // RequestProcess hides it again once fewer than three requests remain.
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanDonate(needCash));
    }

    IEnumerator IeClanDonate(int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());
        // Cash is deducted only after the slot is taken, so an earlier request's reply has already
        // written its balances and cannot overwrite this deduction. On success, REMAIN_CASH (if
        // not -1) replaces it.
        GameManager.Instance.Cash -= needCash;
        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("needCash", needCash);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/donate.php", form);
        yield return web;

        // On success the player is told and the clan is reloaded with Load(0); the mark change,
        // rune purchase, expand and fire requests below follow the same pattern.
        RequestProcess(web.text, false, (string resultStr) => {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(426));
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanMarkChange(int needCash)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanMarkChange(needCash));
    }

    /// <summary>
    /// Unlike IeClanDonate, no cash is deducted locally; the cost reaches GameManager only through
    /// REMAIN_CASH in the reply.
    /// </summary>
    IEnumerator IeClanMarkChange(int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("needCash", needCash);

        form.AddChecksum();

        var web = new WWW(Const.URL_BASE + "clan/mark.change.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(427));
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanBuyRune(int needCash)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanBuyRune(needCash));
    }

    /// <summary>
    /// Same flow as IeClanMarkChange, with its own endpoint and success message.
    /// </summary>
    IEnumerator IeClanBuyRune(int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("needCash", needCash);

        form.AddChecksum();

        var web = new WWW(Const.URL_BASE + "clan/buy.rune.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(428));
            ClanManager.Instance.Load(0);
        });
    }

    public void SaveObtainMaskAndBox(long rewardCoin, int rewardToken, int rewardCash, long rewardExp, long needCoin, int needToken, int needCash)
    {
        StartCoroutine(IeSaveObtainMaskAndBox(rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash));
    }

    /// <summary>
    /// Applies the costs and rewards to GameManager, then sends the same amounts together with the
    /// current mask and box data and the mask chosen for each deck. Example: Coin 1000 with
    /// needCoin 300 and rewardCoin 50 becomes 750 before sending; a reply carrying REMAIN_COIN
    /// replaces it.
    /// </summary>
    IEnumerator IeSaveObtainMaskAndBox(long rewardCoin, int rewardToken, int rewardCash,long rewardExp, long needCoin,int needToken, int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());
        GameManager.Instance.Coin -= needCoin;
        GameManager.Instance.Coin += rewardCoin;
        GameManager.Instance.TrollToken -= needToken;
        GameManager.Instance.TrollToken += rewardToken;
        GameManager.Instance.Cash -= needCash;
        GameManager.Instance.Cash += rewardCash;
        GameManager.Instance.Exp += rewardExp;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("needCoin", needCoin);
        form.AddFieldWithChecksum("needCash", needCash);
        form.AddFieldWithChecksum("needToken", needToken);
        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("OBTAIN_MASK", DataObtainMask.SaveData);
        form.AddFieldWithChecksum("OBTAIN_BOX", DataObtainBox.SaveData);
        // Deck indexes 0, 1 and 2 are sent as three separate fields.
        form.AddFieldWithChecksum("OBTAIN_MASK_USE_INDEX", DataObtainMask.UseIndexByDeckIndex(0));
        form.AddFieldWithChecksum("OBTAIN_MASK_USE_INDEX2", DataObtainMask.UseIndexByDeckIndex(1));
        form.AddFieldWithChecksum("OBTAIN_MASK_USE_INDEX3", DataObtainMask.UseIndexByDeckIndex(2));
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "mask/save.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void SaveObtainRune(long rewardCoin, int rewardToken, int rewardCash, long rewardExp, long needCoin, int needToken, int needCash)
    {
        StartCoroutine(IeSaveObtainRune(rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash));
    }

    /// <summary>
    /// Same flow as IeSaveObtainMaskAndBox, but the saved payload is the rune data from
    /// RuneManager.
    /// </summary>
    IEnumerator IeSaveObtainRune(long rewardCoin, int rewardToken, int rewardCash, long rewardExp, long needCoin, int needToken, int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());
        GameManager.Instance.Coin -= needCoin;
        GameManager.Instance.Coin += rewardCoin;
        GameManager.Instance.TrollToken -= needToken;
        GameManager.Instance.TrollToken += rewardToken;
        GameManager.Instance.Cash -= needCash;
        GameManager.Instance.Cash += rewardCash;
        GameManager.Instance.Exp += rewardExp;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("needCoin", needCoin);
        form.AddFieldWithChecksum("needCash", needCash);
        form.AddFieldWithChecksum("needToken", needToken);
        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("obtain_rune_data", RuneManager.SaveData);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "rune/save.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void SaveObtainPet(long rewardCoin, int rewardToken, int rewardCash, long rewardExp, long needCoin, int needToken, int needCash)
    {
        StartCoroutine(IeSaveObtainPet(rewardCoin, rewardToken, rewardCash, rewardExp, needCoin, needToken, needCash));
    }

    /// <summary>
    /// Same flow for pets; the PET_USE_INDEX fields carry the selection for decks 0, 1 and 2.
    /// </summary>
    IEnumerator IeSaveObtainPet(long rewardCoin, int rewardToken, int rewardCash, long rewardExp, long needCoin, int needToken, int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        GameManager.Instance.Coin -= needCoin;
        GameManager.Instance.Coin += rewardCoin;
        GameManager.Instance.TrollToken -= needToken;
        GameManager.Instance.TrollToken += rewardToken;
        GameManager.Instance.Cash -= needCash;
        GameManager.Instance.Cash += rewardCash;
        GameManager.Instance.Exp += rewardExp;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("needCoin", needCoin);
        form.AddFieldWithChecksum("needCash", needCash);
        form.AddFieldWithChecksum("needToken", needToken);
        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("PET_DATA", DataObtainPet.SaveData);
        form.AddFieldWithChecksum("PET_USE_INDEX", DataObtainPet.UseIndexByDeckIndex(0));
        form.AddFieldWithChecksum("PET_USE_INDEX2", DataObtainPet.UseIndexByDeckIndex(1));
        form.AddFieldWithChecksum("PET_USE_INDEX3", DataObtainPet.UseIndexByDeckIndex(2));
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "pet/save.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void StartSaveMailReward(int packageId, DataObtainBox dataObtainBox)
    {
        StartCoroutine(IeSaveMailReward(packageId, dataObtainBox));
    }

    /// <summary>
    /// Sends a mail reward built from an optional package and an optional box: packageId -1 means
    /// no package, and a null box means no box. No balance changes before sending, so new balances
    /// come only from REMAIN_* values in the reply.
    /// </summary>
    IEnumerator IeSaveMailReward(int packageId, DataObtainBox dataObtainBox)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);

        long rewardCoin = 0;
        int rewardCash = 0;
        long rewardExp = 0;
        int rewardToken = 0;
        // -1 marks a value as absent for startAtId, seconds and boxId; the success callback tests
        // them to skip the package timer or the box step.
        int startAtId = -1;
        int seconds = -1;
        int boxId = -1;

        if (packageId != -1)
        {
            DataPackage package = DataPackage.GetAt(packageId);
            // Example: a package with rewardCoin 100 and rewardCash 5, plus a box with RewardCoin
            // 20 and RewardExp 10, sends rewardCoin 120, rewardCash 5 and rewardExp 10; packages
            // add no exp.
            rewardCoin += package.rewardCoin;
            rewardCash += package.rewardCash;
            rewardToken += package.rewardToken;
            startAtId = package.startAtId;
            seconds = package.seconds;
        }

        if (dataObtainBox != null)
        {
            rewardCoin += dataObtainBox.RewardCoin;
            rewardCash += dataObtainBox.RewardCash;
            rewardToken += dataObtainBox.RewardToken;
            rewardExp += dataObtainBox.RewardExp;
            boxId = dataObtainBox.index;
        }

        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("PACKAGE_INDEX", packageId);
        form.AddFieldWithChecksum("PACKAGE_START_AT_INDEX", startAtId);
        form.AddFieldWithChecksum("obtain_rune_data", RuneManager.SaveData);
        form.AddFieldWithChecksum("PET_DATA", DataObtainPet.SaveData);
        form.AddFieldWithChecksum("OBTAIN_MASK", DataObtainMask.SaveData);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "mail/reward.php", form);
        yield return web;

        // The callback captures startAtId, seconds and boxId, so it uses the values computed above
        // when the reply arrives.
        RequestProcess(web.text, false, (string resultStr) => {
            if (startAtId != -1)
            {
                DataPackage.SetRemainPackageSeconds(startAtId, seconds);
            }
            if(boxId != -1) { ObtainMaskManager.Instance.OpenCallback(); }
        });
    }

    public void StartSaveBuyInApp(int packageId, DataObtainBox dataObtainBox)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeBuyInApp(packageId, dataObtainBox));
    }

    /// <summary>
    /// Records an in-app purchase of a package, with an optional extra box. Here the package is
    /// always looked up with GetAt, exp comes only from the box, and the package price is sent as
    /// MONEY.
    /// </summary>
    IEnumerator IeBuyInApp(int packageId, DataObtainBox dataObtainBox)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);

        DataPackage package = DataPackage.GetAt(packageId);

        long rewardCoin = package.rewardCoin;
        int rewardCash = package.rewardCash;
        long rewardExp = 0;
        int rewardToken = package.rewardToken;

        if (dataObtainBox != null)
        {
            rewardCoin += dataObtainBox.RewardCoin;
            rewardCash += dataObtainBox.RewardCash;
            rewardToken += dataObtainBox.RewardToken;
            rewardExp += dataObtainBox.RewardExp;
        }

        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("PACKAGE_INDEX", packageId);
        form.AddFieldWithChecksum("PACKAGE_START_AT_INDEX", package.startAtId);
        form.AddFieldWithChecksum("MONEY", package.price);
        form.AddFieldWithChecksum("obtain_rune_data", RuneManager.SaveData);
        form.AddFieldWithChecksum("PET_DATA", DataObtainPet.SaveData);
        form.AddFieldWithChecksum("OBTAIN_MASK", DataObtainMask.SaveData);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "billing/buy.inapp.php", form);
        yield return web;

        // On success: the purchase panel is hidden, the package's cash is added to
        // GoogleAdsManager.buyCash, and the package timer restarts if it has one. The box view
        // then runs when the package itself names a box, which depends on package.boxId and not on
        // the dataObtainBox argument.
        RequestProcess(web.text, false, (string resultStr) => {
            GameManager.Instance.purchaseLoadingPanelObj.SetActive(false);
            GoogleAdsManager.buyCash += package.rewardCash;
            if (package.startAtId != -1)
            {
                DataPackage.SetRemainPackageSeconds(package.startAtId, package.seconds);
            }
            
            if (package.boxId != -1) { ObtainMaskManager.Instance.OpenCallback(); }
            // The tracking call uses the product id at IAPManager's current buyIndex and the
            // package price looked up again by packageId.
            FbManager.Instance.InAppFaceBookTracking(IAPManager.productIds[IAPManager.Instance.buyIndex], DataPackage.GetAt(packageId).price.ToString());
        });
    }

    public void StartSaveStageClear(int boxOrder, long rewardCoin, int rewardToken, int rewardCash, long rewardExp, UnityAction challengeClearCallback = null)
    {
        StartCoroutine(IeSaveStageClear(boxOrder, rewardCoin, rewardToken, rewardCash, rewardExp, challengeClearCallback));
    }

    /// <summary>
    /// Grants the rewards locally, then saves progress: box data and index, map and stage
    /// positions, story score and best challenge level.
    /// </summary>
    IEnumerator IeSaveStageClear(int boxOrder, long rewardCoin, int rewardToken, int rewardCash, long rewardExp, UnityAction challengeClearCallback = null)
    {
        yield return StartCoroutine(WatingOtherRequest());

        GameManager.Instance.Coin += rewardCoin;
        GameManager.Instance.TrollToken += rewardToken;
        GameManager.Instance.Cash += rewardCash;
        GameManager.Instance.Exp += rewardExp;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddFieldWithChecksum("OBTAIN_BOX", DataObtainBox.SaveData);
        form.AddFieldWithChecksum("boxIndex", boxOrder);
        // needSecond is sent only when a box was given; with boxOrder -1 the field is left out,
        // and GetAt is never called with -1.
        if (boxOrder != -1)
        {
            form.AddFieldWithChecksum("needSecond", DataObtainBox.GetAt(boxOrder).needTime);
        }
        form.AddFieldWithChecksum("CHALLENGEABLE_MAP_INDEX", DataMap.ChallengeableMap.index);
        form.AddFieldWithChecksum("CURRENT_MAP_INDEX", DataMap.CurrentMap.index);
        form.AddFieldWithChecksum("CHALLENGEABLE_STAGE_INDEX", DataMap.SaveChallengeableMapStages());
        form.AddFieldWithChecksum("CURRENT_STAGE_INDEX", DataMap.CurrentMap.CurrentStageIndex);
        form.AddFieldWithChecksum("STORY_SCORE", DataMap.SumBestStageLevel);
        form.AddFieldWithChecksum("CHALLENGE_BEST_LEVEL", DataChallenge.BestLevel);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "stage/save.php", form);
        yield return web;

        // The optional callback runs only on 200 or 201; without one, success has no effect beyond
        // the balance update in RequestProcess.
        RequestProcess(web.text, false, (string resultStr) => {
            if(challengeClearCallback != null)
            {
                challengeClearCallback();
            }
        });
    }


    public void StartAutoSave(long rewardCoin, int rewardToken, int rewardCash, long rewardExp)
    {
        StartCoroutine(IeAutoSave(rewardCoin, rewardToken, rewardCash, rewardExp));
    }

    /// <summary>
    /// Adds the given rewards locally, then sends only the amounts with the level and remaining
    /// points.
    /// </summary>
    IEnumerator IeAutoSave(long rewardCoin, int rewardToken, int rewardCash, long rewardExp)
    {
        yield return StartCoroutine(WatingOtherRequest());

        GameManager.Instance.Coin += rewardCoin;
        GameManager.Instance.TrollToken += rewardToken;
        GameManager.Instance.Cash += rewardCash;
        GameManager.Instance.Exp += rewardExp;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardExp", rewardExp);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "auto/save.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void StartSaveSkillData(long needCoin, int needToken)
    {
        StartCoroutine(IeSaveSkillData(needCoin, needToken));
    }

    /// <summary>
    /// Deducts the skill costs locally, then sends the full skill state, including the unlock level
    /// and the skills used in decks 0 to 2.
    /// </summary>
    IEnumerator IeSaveSkillData(long needCoin, int needToken)
    {
        yield return StartCoroutine(WatingOtherRequest());

        GameManager.Instance.Coin -= needCoin;
        GameManager.Instance.TrollToken -= needToken;

        NETForm form = new NETForm();
        
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("needCoin", needCoin);
        form.AddFieldWithChecksum("needToken", needToken);
        form.AddFieldWithChecksum("SKILL_DATA", DataSkill.SaveData());
        form.AddFieldWithChecksum("SKILL_RATING_DATA", DataSkill.ReinforceSaveData());
        form.AddFieldWithChecksum("SKILL_UNLOCK_LEVEL", DataSkill.UnlockLevel);
        form.AddFieldWithChecksum("USE_SKILL", DataSkill.UsedSaveData(0));
        form.AddFieldWithChecksum("USE_SKILL2", DataSkill.UsedSaveData(1));
        form.AddFieldWithChecksum("USE_SKILL3", DataSkill.UsedSaveData(2));

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "skill/save.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void StartSavePointData(int needPoint)
    {
        StartCoroutine(IeSavePointData(needPoint));
    }

    /// <summary>
    /// Sends the current point levels on the default dictionary path, so no balances are copied
    /// from the reply and no callback runs; only a failing code has an effect.
    /// </summary>
    IEnumerator IeSavePointData(int needPoint)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();

        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);
        form.AddFieldWithChecksum("REMAIN_POINT", GameManager.Instance.RemainPoint);
        form.AddFieldWithChecksum("ATTACK_SPEED_LEVEL", DataPoint.AttackSpeedLevel);
        form.AddFieldWithChecksum("DAMAGE_LEVEL", DataPoint.DamageLevel);
        form.AddFieldWithChecksum("CRITICAL_RATE_LEVEL", DataPoint.CriRateLevel);
        form.AddFieldWithChecksum("CRITICAL_DAMAGE_LEVEL", DataPoint.CriDamageLevel);
        form.AddFieldWithChecksum("COIN_PLUS_LEVEL", DataPoint.CoinPlusLevel);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "point/save.php", form);
        yield return web;

        RequestProcess(web.text);
    }

    public void StartResetPointData(int needCash)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeResetPointData(needCash));
    }

    /// <summary>
    /// Sends the reset with its cash cost. Nothing changes locally, so the cash change reaches
    /// GameManager only through REMAIN_CASH in the reply.
    /// </summary>
    IEnumerator IeResetPointData(int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();

        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("needCash", needCash);
        form.AddFieldWithChecksum("level", GameManager.Instance.Level);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "point/reset.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void MigrationSave()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeMigrationSave());
    }

    /// <summary>
    /// Asks the server for a transfer password. The reply is parsed twice: once for the result
    /// code, then again in the callback for the optional mb_no and password keys.
    /// </summary>
    IEnumerator IeMigrationSave()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();

        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "migration/save.php", form);
        yield return web;

        RequestProcess(web.text, true, (string resultStr)=> {
            Dictionary<string, object> jObj = MiniJson.Deserialize(resultStr) as Dictionary<string, object>;

            if (jObj.ContainsKey("password"))
            {
                // mb_no is read only when password is present. int.Parse throws if mb_no is
                // missing or not numeric, and the callback runs outside the handler's try.
                GameManager.Instance.MemberNoInDaeriApi = int.Parse(jObj["mb_no"].ToString());
                SettingManager.instance.ReceivePassword(jObj["password"].ToString());
            }
        });
    }

    public void MigrationLoad()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeMigrationLoad());
    }

    /// <summary>
    /// Sends the id and password typed into SettingManager's inputs; codes 898 and 899 clear those
    /// inputs in the shared handler.
    /// </summary>
    IEnumerator IeMigrationLoad()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("mb_no", SettingManager.instance.input_load_id.text);
        form.AddFieldWithChecksum("password", SettingManager.instance.input_load_pw.text);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "migration/load.php", form);
        yield return web;

        RequestProcess(web.text, true, (string resultStr) =>
        {
            // On success the current game is wiped. Every active object is destroyed and all
            // PlayerPrefs are deleted and then saved, so the deletion is written before the
            // MigrationLoad scene starts.
            GameObject[] gameObjs = FindObjectsOfType<GameObject>();
            foreach (var obj in gameObjs)
            {
                Destroy(obj);
            }
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            SceneManager.LoadScene("MigrationLoad");
        });
    }

    public void UserBanCodeUp()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeBanCode());
    }

    /// <summary>
    /// Raises the stored ban_code by one after taking the slot and sends the new value; for
    /// example, 2 becomes 3 and 3 is sent.
    /// </summary>
    IEnumerator IeBanCode()
    {
        yield return StartCoroutine(WatingOtherRequest());

        GameManager.Instance.ban_code++;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("ban_code", GameManager.Instance.ban_code);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "user/ban.php", form);
        yield return web;

        RequestProcess(web.text);
    }

    public void UserImediateBan(int imediateBanCode)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeImediateBan(imediateBanCode));
    }

    /// <summary>
    /// Sends the given code as ban_code without changing GameManager.ban_code.
    /// </summary>
    IEnumerator IeImediateBan(int imediateBanCode)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("ban_code", imediateBanCode);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "user/ban.php", form);
        yield return web;

        RequestProcess(web.text);
    }

    public void CheckHotTime()
    {
        StartCoroutine(IeHotTime());
    }

    IEnumerator IeHotTime()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "event/check.hot.time.php", form);
        yield return web;

        // hotRewardCash is optional: a missing key or a value of 0 gives no change and no alert.
        // Otherwise the amount is added to Cash and shown through the formatted message.
        RequestProcess(web.text, true, (string resultStr) =>
        {
            Dictionary<string, object> jObj = MiniJson.Deserialize(resultStr) as Dictionary<string, object>;

            if (jObj.ContainsKey("hotRewardCash"))
            {
                int rewardCash = int.Parse(jObj["hotRewardCash"].ToString());
                if (rewardCash != 0)
                {
                    GameManager.Instance.Cash += rewardCash;
                    GameManager.Instance.Alert(string.Format(LocalizeManager.instance.GetString(413), rewardCash));
                }
            }
        });
    }

    public void StartSaveSnsSharedCount(int rewardCash)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeSnsShare(rewardCash));
    }

    IEnumerator IeSnsShare(int rewardCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddChecksum();
        
        WWW web = new WWW(Const.URL_BASE + "user/sns.share.count.php", form);
        yield return web;

        // Dictionary replies skip the automatic balance copy, so REMAIN_CASH is applied here when
        // present; rewardCash itself is never added locally.
        RequestProcess(web.text, true, (string resultStr) =>
        {
            Dictionary<string, object> jObj = MiniJson.Deserialize(resultStr) as Dictionary<string, object>;

            if (jObj.ContainsKey("REMAIN_CASH"))
            {
                GameManager.Instance.Cash = int.Parse(jObj["REMAIN_CASH"].ToString());
            }
        });
    }

    public void StartSaveGood(long rewardCoin, int rewardToken, int rewardCash)
    {
        StartCoroutine(IeGoodSave(rewardCoin, rewardToken, rewardCash));
    }

    /// <summary>
    /// Adds the rewards locally first and then sends them; the typed reply path overwrites balances
    /// with any REMAIN_* values that are not -1.
    /// </summary>
    IEnumerator IeGoodSave(long rewardCoin, int rewardToken, int rewardCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        GameManager.Instance.Coin += rewardCoin;
        GameManager.Instance.Cash += rewardCash;
        GameManager.Instance.TrollToken += rewardToken;

        NETForm form = new NETForm();

        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("rewardCoin", rewardCoin);
        form.AddFieldWithChecksum("rewardToken", rewardToken);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "user/good.save.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void SaveAds(int rewardCash)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeAdsShow(rewardCash));
    }

    /// <summary>
    /// The show count sent is the value before this view; it is raised only after a successful
    /// reply. REMAIN_SECONDS and REMAIN_CASH are both read without checking that the keys exist.
    /// </summary>
    IEnumerator IeAdsShow(int rewardCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("rewardCash", rewardCash);
        form.AddFieldWithChecksum("ads_today_show_count", UnityAdsController.showCount);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "ad/show.php", form);
        yield return web;

        RequestProcess(web.text, true, (string resultStr) =>
        {
            Dictionary<string, object> jObj = MiniJson.Deserialize(resultStr) as Dictionary<string, object>;

            UnityAdsController.remainSecondsRewardDia = int.Parse(jObj["REMAIN_SECONDS"].ToString());
            UnityAdsController.showCount++;
            // QuestManager may be absent in the current scene, in which case its UI update is
            // skipped.
            if (QuestManager.Instance)
            {
                QuestManager.Instance.AdsUIUpdate();
            }
            GameManager.Instance.Cash = int.Parse(jObj["REMAIN_CASH"].ToString());
        });
    }

    public void SaveBoostAds()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeBoostAdsShow());
    }

    IEnumerator IeBoostAdsShow()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "ad/show.boost.php", form);
        yield return web;

        RequestProcess(web.text, true, (string resultStr) =>
        {
            // The boost timer is set locally to 600 on success; the reply body is not read beyond
            // its code.
            UnityAdsController.remainSecondsBoost = 600;
        });
    }

    public void StartSaveNickName(string nickname, int needCash)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeChangeNickName(nickname, needCash));
    }

    /// <summary>
    /// On success, Cash is taken from REMAIN_CASH, the stored nickname is replaced with the sent
    /// one, and NewMenu is loaded again.
    /// </summary>
    IEnumerator IeChangeNickName(string nickname, int needCash)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("nickname", nickname);
        form.AddFieldWithChecksum("needCash", needCash);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "user/nickname.php", form);
        yield return web;

        RequestProcess(web.text, true, (string resultStr) =>
        {
            Dictionary<string, object> jObj = MiniJson.Deserialize(resultStr) as Dictionary<string, object>;

            GameManager.Instance.Cash = int.Parse(jObj["REMAIN_CASH"].ToString());
            GameManager.Instance.nickname = nickname;

            SceneManager.LoadScene("NewMenu");
        });
    }

    public void UserGet(int mbNo)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeUserGet(mbNo));
    }

    /// <summary>
    /// Fetches another member's profile. The slot is freed with the plain overload, and the parsed
    /// JsonMember is handed to UserProfile without any resultCode check.
    /// </summary>
    IEnumerator IeUserGet(int mbNo)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("mb_no", mbNo);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "user/get.php", form);
        yield return web;

        RequestProcess();

        JsonMember json = JsonUtility.FromJson<JsonMember>(web.text);
        UserProfile.Instance.GetCallback(json);
    }

    public void ClanExpand()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanExpand());
    }

    IEnumerator IeClanExpand()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/expand.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr)=> {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(429));
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanFire(int mbNo)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanFire(mbNo));
    }

    IEnumerator IeClanFire(int mbNo)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("mb_no", mbNo);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/fire.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(430));
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanRaidStart()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanRaidStart());
    }

    /// <summary>
    /// On success the ClanAttack scene is loaded; failing codes go through the shared handler.
    /// </summary>
    IEnumerator IeClanRaidStart()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/raid.start.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            SceneManager.LoadScene("ClanAttack");
        });
    }

    public void ClanRaidEnd(float damage)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanRaidEnd(damage));
    }

    /// <summary>
    /// Reports raid damage. The clan reload is guarded because ClanManager.Instance may be null in
    /// the current scene.
    /// </summary>
    IEnumerator IeClanRaidEnd(float damage)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("raid_damage", damage);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/raid.end.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            if(ClanManager.Instance != null)
            {
                ClanManager.Instance.Load(0);
            }
        });
    }

    public void ClanChatSubmit(string str, float damage)
    {
        StartCoroutine(IeClanChatSubmit(str, damage));
    }

    /// <summary>
    /// Posts a chat message with a damage value; the clan reload is guarded in the same way as
    /// after a raid.
    /// </summary>
    IEnumerator IeClanChatSubmit(string str,float damage)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("message", str);
        form.AddFieldWithChecksum("damage", damage);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/chat.submit.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            if(ClanManager.Instance != null)
            {
                ClanManager.Instance.Load(0);
            }
        });
    }

    public void ClanJoin(int joinToClanId, bool isInvite = false)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanJoin(joinToClanId, isInvite));
    }

    /// <summary>
    /// isInvite is sent as is_invite; on success an alert is shown and ClanManager.JoinCallback
    /// runs.
    /// </summary>
    IEnumerator IeClanJoin(int joinToClanId, bool isInvite = false)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("clan_id", joinToClanId);
        form.AddFieldWithChecksum("is_invite", isInvite);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/join.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            GameManager.Instance.Alert(LocalizeManager.instance.GetString(431));
            ClanManager.Instance.JoinCallback();
        });
    }

    public void DeckBuy(int needToken,int needDia)
    {
        StartCoroutine(IeDeckBuy(needToken, needDia));
    }

    /// <summary>
    /// Deducts the token and cash costs locally; a typed reply can also update
    /// DeckManager.maxDeckIndex through max_deck_index.
    /// </summary>
    IEnumerator IeDeckBuy(int needToken,int needDia)
    {
        yield return StartCoroutine(WatingOtherRequest());
        GameManager.Instance.TrollToken -= needToken;
        GameManager.Instance.Cash -= needDia;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("needCash", needDia);
        form.AddFieldWithChecksum("needToken", needToken);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "deck/buy.php", form);
        yield return web;

        RequestProcess(web.text, false);
    }

    public void DeckSave()
    {
        StartCoroutine(IeDeckSave());
    }

    /// <summary>
    /// Sends the selected deck index; on the dictionary path, success changes nothing else locally.
    /// </summary>
    IEnumerator IeDeckSave()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("deckIndex", DeckManager.deckIndex);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "deck/save.php", form);
        yield return web;

        RequestProcess(web.text);
    }

    public void ClanExit()
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanExit());
    }

    IEnumerator IeClanExit()
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/exit.php", form);
        yield return web;

        // Clan id and position are reset to -1 before the view switches to its no-clan state.
        RequestProcess(web.text, false, (string resultStr) =>
        {
            ClanManager.clanId = -1;
            ClanManager.clanPosition = -1;
            ClanManager.Instance.NoClanUpdate();
        });
    }

    public void CheckInvite(int mb_no)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanInviteCheck(mb_no));
    }

    IEnumerator IeClanInviteCheck(int mb_no)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("mb_no", mb_no);

        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/invite.php", form);
        yield return web;

        // The member number captured from the argument is passed back to ClanManager on success.
        RequestProcess(web.text, false, (string resultStr) => {
            ClanManager.Instance.InviteCallback(mb_no);
        });
    }

    public void ClanFound(string name, string msg, int minLevel, int needToken, int needDia)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanFound(name, msg, minLevel, needToken, needDia));
    }

    /// <summary>
    /// The founding cost is sent as needToken and needCash with no local deduction, so balances
    /// follow the REMAIN_* values in the reply. On success the found dialog closes and the clan
    /// reloads.
    /// </summary>
    IEnumerator IeClanFound(string name, string msg, int minLevel, int needToken, int needDia)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("name", name);
        form.AddFieldWithChecksum("message", msg);
        form.AddFieldWithChecksum("min_level", minLevel);
        form.AddFieldWithChecksum("needToken", needToken);
        form.AddFieldWithChecksum("needCash", needDia);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/found.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            ClanManager.Instance.FoundClose();
            ClanManager.Instance.Load(0);
        });
    }

    public void ClanSetting(string msg, int minLevel, bool isPrivate)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeClanSetting(msg, minLevel, isPrivate));
    }

    IEnumerator IeClanSetting(string msg, int minLevel, bool isPrivate)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("message", msg);
        form.AddFieldWithChecksum("min_level", minLevel);
        form.AddFieldWithChecksum("is_private", isPrivate);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "clan/setting.php", form);
        yield return web;

        // On success the setting dialog closes and the clan reloads.
        RequestProcess(web.text, false, (string resultStr) => {
            ClanManager.Instance.SettingClose();
            ClanManager.Instance.Load(0);
        });
    }

    public void BoxOpen(DataObtainBox dataObtainBox)
    {
        StartCoroutine(IeBoxOpen(dataObtainBox));
    }

    /// <summary>
    /// Opens a box: raises the quest counter, deducts both cash costs locally and sends their sum.
    /// Example: OpenNeedCash 10 and PriceForCash 5 lower Cash by 15 and send needCash 15.
    /// </summary>
    IEnumerator IeBoxOpen(DataObtainBox dataObtainBox)
    {
        yield return StartCoroutine(WatingOtherRequest());

        ++BoxOpenQuest.boxOpenedCount;

        GameManager.Instance.Cash -= dataObtainBox.OpenNeedCash;
        GameManager.Instance.Cash -= dataObtainBox.PriceForCash;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("boxIndex", dataObtainBox.order);
        form.AddFieldWithChecksum("needCash", (dataObtainBox.OpenNeedCash + dataObtainBox.PriceForCash));
        form.AddFieldWithChecksum("rewardCash", dataObtainBox.RewardCash);
        form.AddFieldWithChecksum("rewardCoin", dataObtainBox.RewardCoin);
        form.AddFieldWithChecksum("rewardExp", dataObtainBox.RewardExp);
        form.AddFieldWithChecksum("rewardToken", dataObtainBox.RewardToken);
        // Remove runs after the box's order and rewards are read and before OBTAIN_BOX is
        // serialized, so the box data sent is taken after the removal; moving this line changes
        // what is sent.
        dataObtainBox.Remove();
        form.AddFieldWithChecksum("OBTAIN_BOX", DataObtainBox.SaveData);
        form.AddFieldWithChecksum("obtain_rune_data", RuneManager.SaveData);
        form.AddFieldWithChecksum("PET_DATA", DataObtainPet.SaveData);
        form.AddFieldWithChecksum("OBTAIN_MASK", DataObtainMask.SaveData);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "box/open.php", form);
        yield return web;

        RequestProcess(web.text, false, (string resultStr) => {
            ObtainMaskManager.Instance.OpenCallback();
        });
    }

    public void BoxStart(int boxOrder)
    {
        loadingAlert.SetActive(true);
        StartCoroutine(IeBoxStart(boxOrder));
    }

    /// <summary>
    /// Sends the box index with the current box data; on the dictionary path, success changes
    /// nothing locally.
    /// </summary>
    IEnumerator IeBoxStart(int boxOrder)
    {
        yield return StartCoroutine(WatingOtherRequest());

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("boxIndex", boxOrder);
        form.AddFieldWithChecksum("OBTAIN_BOX", DataObtainBox.SaveData);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "box/start.php", form);
        yield return web;

        RequestProcess(web.text);
    }

    public void QuestComplete(QuestData questData)
    {
        StartCoroutine(IeQuestComplete(questData));
    }

    /// <summary>
    /// Raises the quest level locally and clears isRewardOnGoing before waiting for a slot. The
    /// raised level is kept in updatedQuestLv so the callback can compare it with the server's
    /// QUEST_LEVEL.
    /// </summary>
    IEnumerator IeQuestComplete(QuestData questData)
    {
        QuestDataManager.Instance.LevelIndexByQuestTypeDic[questData.questType] = questData.questLevel+1;
        int updatedQuestLv = QuestDataManager.Instance.LevelIndexByQuestTypeDic[questData.questType];

        QuestManager.Instance.isRewardOnGoing = false;
        yield return StartCoroutine(WatingOtherRequest());

        // Rewards are applied only after the slot is taken, for the same reason as the other local
        // balance changes.
        GameManager.Instance.Coin += questData.rewardCoin;
        GameManager.Instance.Cash += questData.rewardDia;
        GameManager.Instance.Exp += questData.rewardExp;
        GameManager.Instance.TrollToken += questData.rewardMaskToken;

        NETForm form = new NETForm();
        form.AddFieldWithChecksum("TOKEN", GameManager.Instance.Token);
        form.AddFieldWithChecksum("questType", questData.questType);
        form.AddFieldWithChecksum("questLevel", questData.questLevel);
        form.AddFieldWithChecksum("rewardCash", questData.rewardDia);
        form.AddFieldWithChecksum("rewardCoin", questData.rewardCoin);
        form.AddFieldWithChecksum("rewardExp", questData.rewardExp);
        form.AddFieldWithChecksum("rewardToken", questData.rewardMaskToken);
        form.AddChecksum();

        WWW web = new WWW(Const.URL_BASE + "quest/complete.php", form);
        yield return web;

        RequestProcess(web.text, true, (string resultStr) => {
            Dictionary<string, object> jObj = MiniJson.Deserialize(resultStr) as Dictionary<string, object>;
            // Compares the local and server quest levels. If the local level is more than 4 ahead,
            // code 300 is sent through UserImediateBan, which starts a new request; if it is
            // behind, code 301 is sent. Example: local 7, server 2 differ by 5 and send 300; local
            // 6, server 2 differ by 4 and send nothing; local 3, server 4 give -1 and send 301.
            int serverQuestLv = int.Parse(jObj["QUEST_LEVEL"].ToString());
            if (updatedQuestLv - serverQuestLv > 4) { UserImediateBan(300); }
            if (updatedQuestLv - serverQuestLv < 0) { UserImediateBan(301); }
        });
    }
}

using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of a play mode: Start places walls and hero, then the mode's OnGameInit calls Ready, which
/// turns into Play a second later. The OnGame* hooks are what a mode overrides.
/// </summary>
public abstract class IngameManagerBase : MonoBehaviour
{
    public static IngameManagerBase NowInstance;

    public IngameState ingameState;

    public GameObject WallTop;
    public GameObject WallBottom;

    public Text stageTitleText;
    public Text stageDescText;

    public static bool IsLastStage()
    {
        return DataMap.CurrentMap.CurrentStageIndex == DataMap.CurrentMap.stages.Count;
    }

    protected void Start()
    {
        SetWallAndCharPos();
        OnGameInit();
    }

    /// <summary>
    /// Top wall above the screen (viewport y 1.3), bottom wall at 0.15 with the hero standing on it.
    /// </summary>
    protected virtual void SetWallAndCharPos()
    {
        Vector3 pos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 1.3f));
        pos.z = 0;
        WallTop.transform.position = pos;
        pos = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector2(0.5f, 0.15f));
        pos.z = 0;
        WallBottom.transform.position = pos;
        MainManager.Instance.charactor.transform.position = pos;
    }

    protected void SetStageInfo(string title, string desc)
    {
        stageTitleText.text = title;
        stageDescText.text = desc;
    }

    public void Ready()
    {
        ingameState = IngameState.Ready;
        OnGameReady();
        StartCoroutine(IePlay());
    }

    IEnumerator IePlay()
    {
        yield return new WaitForSeconds(1);
        ingameState = IngameState.Play;
        OnGamePlayStart();
    }

    /// <summary>
    /// Runs once per game: a box at the cleared level is the reward (the challenge also raises the
    /// best level; story stages add their coin and exp), and End follows once the save is answered.
    /// </summary>
    public void Clear()
    {
        if (ingameState == IngameState.Clear || ingameState == IngameState.End)
            return;
        ingameState = IngameState.Clear;
        OnGameClear();

        int level = DataChallenge.BestLevel;
        long coin = 0;
        long exp = 0;
        if (this is MainChallengeManager)
        {
            level = DataChallenge.CurrentLevel;
            DataChallenge.BestLevel = Mathf.Max(DataChallenge.BestLevel, Mathf.Min(level + 1, DataChallenge.Count - 1));
        }
        else
        {
            coin = DataMap.CurrentMap.CurrentStage.coin;
            exp = DataMap.CurrentMap.CurrentStage.exp;
        }
        DataObtainBox box = DataObtainBox.Add(level);
        NetworkingManager.Instance.StartSaveStageClear(box == null ? -1 : box.order, coin, 0, 0, exp, End);
    }

    /// <summary>
    /// Runs once per game, as the box limit's Danger clip ends it: no save and no box, then End.
    /// </summary>
    public void Fail()
    {
        if (ingameState == IngameState.Clear || ingameState == IngameState.Fail || ingameState == IngameState.End)
            return;
        ingameState = IngameState.Fail;
        OnGameFail();
        End();
    }

    public void End()
    {
        ingameState = IngameState.End;
        OnGameEnd();
    }

    public virtual void NextStage()
    {
        StopAllCoroutines();
    }

    public virtual void Retry()
    {
        Ready();
    }

    /// <summary>
    /// A story stage's mode shows the stage and gets ready; the challenge and defense modes have their own.
    /// </summary>
    protected virtual void OnGameInit()
    {
        DataMap.DataStage stage = DataMap.CurrentMap.CurrentStage;
        SetStageInfo(DataMap.CurrentMap.name + " " + stage.index + LocalizeManager.instance.GetString(77), stage.type);
        Ready();
    }
    protected virtual void OnGameReady() { }
    protected virtual void OnGamePlayStart() { }
    protected virtual void OnGameClear() { }
    protected virtual void OnGameFail() { }
    protected virtual void OnGameEnd() { }
    protected virtual void OnGamePause() { }
}

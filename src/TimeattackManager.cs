using System.Collections;
using UnityEngine;

/// <summary>
/// Time attack: Play drops all of the stage's blocks; breaking them all clears the stage, and the
/// stage's time running out first fails it.
/// </summary>
public class TimeattackManager : IngameManagerBase
{
    static TimeattackManager instance;
    public static TimeattackManager Instance { get { return instance; } }

    private bool isSpawned;
    private int mBoxCount;
    public int boxCount
    {
        get { return mBoxCount; }
        set
        {
            mBoxCount = Mathf.Clamp(value, 0, int.MaxValue);
            if (mBoxCount == 0 && isSpawned)
            {
                Clear();
            }
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            NowInstance = this;
        }
    }


    protected override void OnGamePlayStart()
    {
        StartCoroutine(IeGame());
    }

    IEnumerator IeGame()
    {
        DataMap.DataStage stage = DataMap.CurrentMap.CurrentStage;
        Vector3 left = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector3(0, 1.1f, 1));
        Vector3 right = MainManager.Instance.mainCamera.ViewportToWorldPoint(new Vector3(1, 1.1f, 1));
        for (int boxIndex = 0; boxIndex < stage.boxNum.Length; boxIndex++)
        {
            // As in AutoManager, the fifth block type shares the fourth pool.
            for (int i = 0; i < stage.boxNum[boxIndex]; i++)
            {
                Block block = ObjectPoolManager.Instance.blockPoolList[Mathf.Min(boxIndex, 3)].PopObject() as Block;
                block.Gen(new Vector3(Random.Range(left.x, right.x), left.y));
            }
        }
        isSpawned = true;

        yield return new WaitForSeconds(stage.time);
        if (ingameState == IngameState.Play)
        {
            ingameState = IngameState.Fail;
            OnGameFail();
            End();
        }
    }
}

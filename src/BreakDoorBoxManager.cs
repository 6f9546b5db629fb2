using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Door mode: the door block's HP fills doorHpGauge and breaking the door clears the stage.
/// </summary>
public class BreakDoorBoxManager : IngameManagerBase
{
    static BreakDoorBoxManager instance;
    public static BreakDoorBoxManager Instance { get { return instance; } }

    public Image doorHpGauge;

    private int mBoxCount;
    public int boxCount
    {
        get { return mBoxCount; }
        set { mBoxCount = Mathf.Clamp(value, 0, int.MaxValue); }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            NowInstance = this;
        }
    }
}

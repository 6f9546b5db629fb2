using UnityEngine;

/// <summary>
/// Time attack mode: counts the blocks that Block raises and lowers.
/// </summary>
public class TimeattackManager : IngameManagerBase
{
    static TimeattackManager instance;
    public static TimeattackManager Instance { get { return instance; } }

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

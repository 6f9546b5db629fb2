using UnityEngine;

/// <summary>
/// Whole-second clock that box and package deadlines are kept on.
/// </summary>
public static class TimeCheckManager
{
    public static int realtimeSinceStartup
    {
        get { return (int)Time.realtimeSinceStartup; }
    }
}

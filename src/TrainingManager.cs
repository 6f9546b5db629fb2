using UnityEngine;

/// <summary>
/// Training mode: blocks add their damage here instead of losing HP.
/// </summary>
public class TrainingManager : MonoBehaviour
{
    static TrainingManager instance;
    public static TrainingManager Instance { get { return instance; } }

    public float Dps;
    public float TotalDamage;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}

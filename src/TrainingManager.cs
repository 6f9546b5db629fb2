using System.Collections;
using UnityEngine;

/// <summary>
/// Training mode: blocks add their damage here instead of losing HP.
/// </summary>
public class TrainingManager : MonoBehaviour
{
    static TrainingManager instance;
    public static TrainingManager Instance { get { return instance; } }

    /// <summary>
    /// Damage of the running second; each second it moves into lastDps and starts again at 0.
    /// </summary>
    public float Dps;
    public float lastDps;
    public float TotalDamage;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        StartCoroutine(IeDps());
    }

    IEnumerator IeDps()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            lastDps = Dps;
            Dps = 0;
        }
    }
}

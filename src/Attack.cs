using UnityEngine;

/// <summary>
/// A hit box: what a struck box reads to take damage and be knocked.
/// </summary>
public class Attack : MonoBehaviour
{
    [SerializeField]
    private float mDamage;

    public virtual float damage
    {
        get { return mDamage; }
        set { mDamage = value; }
    }

    public string skillname = string.Empty;
    public bool isCri;
    public Vector2 vel;
    public bool isForce;
}

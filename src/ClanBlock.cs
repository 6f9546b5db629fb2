using UnityEngine;

/// <summary>
/// The clan raid boss: it cannot be killed and adds up all damage it takes.
/// </summary>
public class ClanBlock : MonoBehaviour, IDamaged
{
    public float maxHp = float.MaxValue;
    public float totalDamage;

    public float hp
    {
        get { return maxHp - totalDamage; }
    }

    public float OnDamaged(float d)
    {
        totalDamage += d;
        return d;
    }
}

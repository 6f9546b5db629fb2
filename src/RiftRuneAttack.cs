/*
 * Provides an attack whose damage is the fixed totalD that RiftAttack sets when spawning it.
 */
using UnityEngine;

public class RiftRuneAttack : Attack
{
    public float totalD;


    public override float damage
    {
        get
        {
            return totalD;
        }
    }
}

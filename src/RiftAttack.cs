/*
 * Provides an attack that adds every damage value read from it to totalD. MakeRuneEffect spawns a
 * rune attack carrying a share of that sum when the slot-3 rune matches.
 */
using UnityEngine;

public class RiftAttack : Attack
{
    public GameObject skillRiftRune;
    public float totalD;

    public override float damage
    {
        get
        {
            float d = base.damage;
            totalD += d;
            return d;
        }
    }

    public void MakeRuneEffect()
    {
        if (RuneEffectManager.Instance.GetRuneName(3).Equals("균열해체"))
        {
            GameObject go = Instantiate(skillRiftRune);
            
            go.transform.position = transform.position;
            // The effect is 1 plus the rune value, so subtracting 1 leaves the bonus. For example,
            // realValue 0.3 with totalD 1000 gives 300.
            go.GetComponent<RiftRuneAttack>().totalD = totalD * (RuneEffectManager.Instance.GetRuneEff(3, "균열해체") - 1f);
        }

    }
}

/*
 * Plays a heal animation at intervals. Heal restores a share of max hp by passing negative damage
 * to Boss.OnDamaged, or replays the init animation instead when the heal would reach max hp.
 */
using UnityEngine;
using System.Collections;

public class BossRecovery : MonoBehaviour
{
    private Boss boss;
    private Animator anim;

    [SerializeField]
    private float recoveryRate = 0.1f;
    [SerializeField]
    private float recoveryDelay = 8f;
    
    void Awake()
    {
        boss = GetComponent<Boss>();
        anim = GetComponent<Animator>();
    }

    void Start()
    {
        StartCoroutine(IeGen());
    }

    void Heal()
    {
        // Example with max 50 and rate 0.1: h is 5. At hp 44 the boss heals to 49 and the score
        // rises by 5. At hp 46 the heal would reach 51, so no heal happens.
        float h =boss.maxhp * recoveryRate;
        if (boss.hp + h >= boss.maxhp)
        {
            anim.Play("init", 0, 0f);
        }
        else
        {
            boss.OnDamaged(-h);


        }
    }

    IEnumerator IeGen()
    {
        while (true)
        {
            yield return new WaitForSeconds(recoveryDelay);
            // The heal animation restarts from its first frame every recoveryDelay seconds.
            anim.Play("heal", 0, 0f);

        }
    }
}

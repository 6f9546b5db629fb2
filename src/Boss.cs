/*
 * Boss enemy that takes damage, mirrors each hit into the challenge score and, on death, can split
 * into smaller bosses before it deactivates itself. The optional sibling components (BossDivide,
 * BossMakeBlockOnDamaged, BossDash) are looked up once in Awake. OnDamaged and DieByInGame then
 * drive them, skipping any that are null. Gen must run on each spawn: it sets both hp and max hp,
 * registers the boss in MainChallengeManager.bossList and builds the divide children ahead of
 * time. A coroutine keeps pushing the body with random impulses.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;
using System;

public class Boss : MonoBehaviour, IDamaged
{
    private BossDivide bossDivide;
    private BossMakeBlockOnDamaged bossMakeBlockOnDamaged;

    public Rigidbody2D rigid;

    BossDash bossDash;

    [SerializeField]
    private GameObject dieEffect;

    protected float mHp = 50;
    protected float mMaxHp = 50;

    public float maxhp
    {
        get
        {
            return mMaxHp;
        }
        // Setting the maximum also refills current hp to that value.
        set
        {
            mMaxHp = value;
            mHp = value;
        }
    }

    public virtual float hp
    {
        get { return mHp; }
        // A value above the maximum is clamped by a second pass through this setter. Reaching zero
        // or below triggers death from inside the assignment.
        set
        {
            mHp = value;
            if (maxhp < value)
            {
                hp = maxhp;
            }
            if (mHp <= 0)
            {
                DieByInGame();
            }
        }
    }

    protected void Awake()
    {
        bossDivide = GetComponent<BossDivide>();
        bossMakeBlockOnDamaged = GetComponent<BossMakeBlockOnDamaged>();
        bossDash = GetComponent<BossDash>();
        rigid = GetComponent<Rigidbody2D>();

        StartCoroutine(IeMove());
    }

    /// <summary>
    /// Total hp the player can remove: this boss's max plus the hp of all divide children, e.g. 50
    /// + 50 when BossDivide adds one child at full hp.
    /// </summary>
    public float MaxScore
    {
        get
        {
            float result = mMaxHp;
            if (bossDivide != null)
                result += bossDivide.DividedBossAllHp;
            return result;
        }
    }

    /// <summary>
    /// Only positive damage counts as a hit for block spawning and dashing, so negative values such
    /// as heals from BossRecovery skip both. The score drops by d, which means a heal raises it.
    /// Returns d unchanged.
    /// </summary>
    public virtual float OnDamaged(float d)
    {
        if (d > 0)
        {
            if (bossMakeBlockOnDamaged != null)
            {
                bossMakeBlockOnDamaged.Do();
            }
            if (bossDash != null)
            {
                bossDash.Do();
            }
        }
        MainChallengeManager.Instance.score -= d;

        hp -= d;
        return d;
    }

    public virtual void Gen(Vector3 v, float max)
    {
        maxhp = max;
        transform.position = v;
        MainChallengeManager.Instance.bossList.Add(this);
        rigid.AddTorque(500);
        // The children are instantiated now, while this object is still active, so that Divide can
        // enable them at death.
        if(bossDivide) bossDivide.DivideReady();
    }

    IEnumerator IeMove()
    {
        while (true)
        {
            // Every 2 to 6 seconds the boss gets a random sideways and upward push plus a random
            // spin of up to 100 either way.
            yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 6f ));
            rigid.AddForce(new Vector2(UnityEngine.Random.Range(-1000f, 1000f), UnityEngine.Random.Range(0f, 1000f)));
            rigid.AddTorque(UnityEngine.Random.Range(100f, -100f));
        }
    }


    /// <summary>
    /// Divide runs first because it returns early once this object is inactive, and Push is what
    /// makes it inactive.
    /// </summary>
    public virtual void DieByInGame()
    {
        if (bossDivide != null)
            bossDivide.Divide();
        Instantiate(dieEffect, transform.position, Quaternion.identity);
        Push();
    }

    public void Push()
    {
        // A second call on a boss that is already inactive does nothing.
        if (!gameObject.activeInHierarchy)
            return;

        gameObject.SetActive(false);
    }
}

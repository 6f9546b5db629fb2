/*
 * A pooled breakable block. It takes damage, picks a sprite from the remaining hp, and leaves when
 * hp reaches zero. The one-argument Gen takes its max hp from challenge or stage data and raises
 * the box count of the first manager found, checked in a fixed order; Push lowers the same count.
 * Optional BlockMake and BlockDivide components add timed spawning and splitting on death.
 */
using UnityEngine;
using UnityEngine.UI;

public class Block : PoolableObject, IDamaged
{
    [SerializeField]
    protected Sprite[] sprites = null;

    public bool isMuckboCanEat;

    private GenCoin genCoin;

    protected float mHp = 50;
    protected float mMaxHp = 50;

    private SpriteRenderer sr;

    public Transform transform;

    [SerializeField]
    protected int AddDamageMaskNum = -1;

    private BlockMake blockMake;

    protected Animator anim;

    private BlockDivide blockDivide;

    [SerializeField]
    private float HpRate = 1;

    /// <summary>
    /// On the last stage, a rate of 20 or more is multiplied by ten, so 20 becomes 200.
    /// </summary>
    public float pHpRate
    {
        get
        {
            if (IngameManagerBase.IsLastStage() && this.HpRate >= 20)
            {
                return this.HpRate * 10;
            }
            return this.HpRate;
        }
    }

    /// <summary>
    /// Setting the max also refills hp, which resets the sprite.
    /// </summary>
    public float maxhp
    {
        get
        {
            return mMaxHp;
        }
        set
        {
            mMaxHp = value;
            hp = value;
        }
    }

    /// <summary>
    /// Full hp shows sprites[0]. Otherwise, with 4 sprites and a max of 100, div is 25; hp 60 first
    /// fits under 25 × 3, so it shows sprites[4 − 3], which is sprites[1]. Hp at or below zero
    /// triggers death.
    /// </summary>
    public virtual float hp
    {
        get
        {
            return mHp;
        }
        set
        {
            mHp = value;
            var div = mMaxHp / sprites.Length;
            if (mHp == maxhp)
            {
                sr.sprite = sprites[0];
            }
            else if (mHp <= 0)
            {
                DieByInGame();
            }
            else
            {
                for (int i = 1; i <= sprites.Length; i++)
                {
                    if (mHp <= div * i)
                    {
                        sr.sprite = sprites[sprites.Length - i];
                        break;
                    }
                }
            }
        }
    }

    protected virtual void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        genCoin = GetComponentInChildren<GenCoin>();
        blockDivide = GetComponent<BlockDivide>();
        anim = GetComponent<Animator>();
        blockMake = GetComponent<BlockMake>();
        transform = this.GetComponent<Transform>();
    }

    /// <summary>
    /// Damage is multiplied by the mask value when the worn mask, or its Z data, matches
    /// AddDamageMaskNum. In training the damage is only recorded, so blocks there never lose hp.
    /// Returns the final damage.
    /// </summary>
    public virtual float OnDamaged(float d)
    {
        var usedMask = DataObtainMask.UsedMask();
        if (usedMask != null)
        {
            if (usedMask.Index == AddDamageMaskNum || (usedMask.isZMask && usedMask.DataForZ.index == AddDamageMaskNum))
            {
                d *= usedMask.DistinctValue;
            }
        }

        if (TrainingManager.Instance)
        {
            TrainingManager.Instance.Dps += d;
            TrainingManager.Instance.TotalDamage += d;
        }
        else
        {
            hp -= d;
        }
        return d;
    }

    /// <summary>
    /// Challenge hp takes priority over stage hp.
    /// </summary>
    public virtual void Gen(Vector3 v)
    {
        if (MainChallengeManager.Instance != null)
        {
            SetMaxHpByChallenge();
        }
        else
        {
            SetMaxHp();
        }
        transform.position = v;
        if (blockMake != null)
        {
            blockMake.StartMakeBlock();
        }
        //카운트 상승

        if (TimeattackManager.Instance != null)
        {
            TimeattackManager.Instance.boxCount++;
        }
        else if (BreakDoorBoxManager.Instance != null)
        {
            BreakDoorBoxManager.Instance.boxCount++;
        }
        else if (MainChallengeManager.Instance != null)
        {
            MainChallengeManager.Instance.boxCount++;
        }
        else if (AutoManager.Instance != null)
        {
            AutoManager.Instance.boxCount++;
        }
    }

    /// <summary>
    /// These overloads do not raise any box count.
    /// </summary>
    public virtual void Gen(Vector3 posV, float maxHp)
    {
        transform.position = posV;
        maxhp = maxHp;

        if (blockMake != null)
        {
            blockMake.StartMakeBlock();
        }
    }

    public virtual void Gen(Vector3 posV, int level)
    {
        transform.position = posV;
        SetMaxHpTraning(level);

        if (blockMake != null)
        {
            blockMake.StartMakeBlock();
        }
    }

    protected virtual void SetMaxHpByChallenge()
    {
        maxhp = DataChallenge.CurrentBlockHp;
    }

    protected virtual void SetMaxHp()
    {
        maxhp = DataMap.CurrentMap.CurrentStage.boxHp * pHpRate;
    }

    protected virtual void SetMaxHpTraning(int level)
    {
        maxhp = DataChallenge.BlockHp(level);
    }

    /// <summary>
    /// On reuse from the pool, hp refills to the previous max and the animator restarts its reset
    /// state from time 0.
    /// </summary>
    void OnEnable()
    {
        hp = mMaxHp;
        anim.Play("reset",0,0);
    }

    /// <summary>
    /// The active check stops a block that is already pooled from dividing again when it takes
    /// repeated lethal hits.
    /// </summary>
    public virtual void DieByInGame()
    {
        if (this.gameObject.activeInHierarchy == false)
            return;

        if (blockDivide != null)
        {
            blockDivide.Divide();
        }

        Push();
    }

    /// <summary>
    /// The same check keeps a double Push from lowering the box count twice.
    /// </summary>
    public override void Push()
    {
        if (this.gameObject.activeInHierarchy == false)
            return;

        if (blockMake != null)
        {
            blockMake.ClearMakeBlock();
        }
        base.Push();

        if (TimeattackManager.Instance != null)
        {
            TimeattackManager.Instance.boxCount--;
        }
        else if (BreakDoorBoxManager.Instance != null)
        {
            BreakDoorBoxManager.Instance.boxCount--;
        }
        else if (MainChallengeManager.Instance != null)
        {
            MainChallengeManager.Instance.boxCount--;
        }
        else if (AutoManager.Instance != null)
        {
            AutoManager.Instance.boxCount--;
        }
    }
}

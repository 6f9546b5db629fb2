/*
 * Pops a pooled block with 1000 hp at the origin and hits it by calling its Damaged trigger
 * handler with the collider of a hand-made Attack, so each hit runs the damage path without
 * physics. Hit returns the hp lost, which is the damage after every multiplier. The tests cover
 * the death mark, runes that scale a skill after a recent one, the countdown of recent skills and
 * the knockback of a hit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.EngineHost;

public class HitTest : GameTest
{
    readonly Block block;
    readonly Damaged dm;
    readonly Attack attack;

    public HitTest()
    {
        block = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
        block.Gen(Vector3.zero, 1000f);
        dm = block.GetComponent<Damaged>();
        attack = new GameObject("Hit").AddComponent<Attack>();
        attack.gameObject.AddComponent<Collider2D>();
    }

    /// <summary>
    /// Reads hp before and after one trigger call; the difference is what the block really took.
    /// </summary>
    float Hit(string skill, float damage = 10)
    {
        attack.skillname = skill;
        attack.damage = damage;
        float hp = block.hp;
        dm.OnTriggerEnter2D(attack.GetComponent<Collider2D>());
        return hp - block.hp;
    }

    static void Mount(int slot, string id, float value)
    {
        // Mounts one rune of the given id and slot at a fixed value by handing RuneEffectManager a
        // list with just that rune.
        var rune = new DataObtainRune(RuneManager.dataRuneList.Find(r => r.id == id && r.slot == slot), 0) { realValue = value, moutingIndex = slot };
        RuneEffectManager.Instance.SettingMountingData(new List<DataObtainRune> { rune });
    }

    [Fact]
    public void AMarkedHitIsMultipliedShownAndSounded()
    {
        var number = block.GetComponentInChildren<GenNumber>().GetComponent<Text>();
        // A "복서공격" hit deals a plain 10 and marks the block; the next "summon" hit takes 10 × 1.5
        // = 15 and spends the mark.
        Assert.Equal(10, Hit("복서공격"));
        Assert.True(dm.isDeathmark);
        Assert.Equal(15, Hit("summon"));
        Assert.False(dm.isDeathmark);
        attack.isCri = true;
        Hit("summon");
        Assert.Equal(new[] { 1, 1, 1 }, block.GetComponentsInChildren<AudioSource>().Select(s => s.playCount));
        Assert.Equal(("10", Color.yellow), (number.text, number.color));
        Hit("summon", 5000);
        Assert.Equal(("5,000", Color.red, false), (number.text, number.color, block.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(2, "summon", "블랙홀", "summon", 15)]
    [InlineData(2, "토네이도2", "블랙홀", "토네이도", 15)]
    [InlineData(2, "laser", "rift", "laser", 15)]
    [InlineData(3, "poisoncloud2", "poisoncloud", "summon", 15)]
    [InlineData(0, "magenta", "복서공격", "magenta", 22.5)]
    [InlineData(0, "paint3", "복서공격", "paint3", 22.5)]
    public void RunesScaleTheNamedSkillsAfterARecentSkill(int slot, string rune, string recent, string skill, float dealt)
    {
        // With value 0.5 the rune gives 10 × 1.5 = 15; the 22.5 rows equal 10 × 1.5 × 1.5,
        // matching the mark a "복서공격" hit leaves.
        Mount(slot, rune, 0.5f);
        Hit(recent, 0);
        Assert.Equal(dealt, Hit(skill));
    }

    [Fact]
    public void RecentSkillsCountDownAndRunesOrAReinforcedBoxerKeepTheMark()
    {
        Hit("블랙홀", 0);
        Hit("poisoncloud", 0);
        // A recent "블랙홀" lasts between 1 and 2 s, and "poisoncloud" between 2 and 4 s.
        Run(1f);
        Assert.True(dm.CheckSkillDic("블랙홀"));
        Run(1f);
        Assert.False(dm.CheckSkillDic("블랙홀"));
        Assert.True(dm.CheckSkillDic("poisoncloud"));
        Run(2f);
        Assert.False(dm.CheckSkillDic("poisoncloud"));

        Mount(3, "magenta", 1f);
        Hit("복서공격");
        Hit("magenta");
        Assert.True(dm.isDeathmark);
        Mount(0, "대균열", 0.5f);
        Hit("magenta");
        Hit("복서공격");
        Assert.False(dm.isDeathmark);
        Mount(3, "magenta", 0f);
        DataSkill.GetAt(9).ReinforceLevel = 1;
        Hit("복서공격");
        Hit("복서공격");
        Assert.True(dm.isDeathmark);
    }

    [Fact]
    public void HitsKnockTheBox()
    {
        var rigid = block.GetComponent<Rigidbody2D>();
        Vector2 Knock(float x, bool force)
        {
            attack.vel = new Vector2(x, x);
            attack.isForce = force;
            var v = rigid.velocity;
            Hit("summon");
            return rigid.velocity - v;
        }
        Assert.InRange(Knock(0, false).y, 6, 12);
        // A forced hit adds twice the attack velocity; an unforced one mirrors x to the hero's
        // facing, which flips when the hero's scale turns negative.
        Assert.True(Knock(1, true) == new Vector2(2, 2) && Knock(1, false) == new Vector2(-2, 2));
        MainManager.Instance.charactor.transform.localScale = new Vector3(-1, 1, 1);
        Assert.True(Knock(1, false) == new Vector2(2, 2));
    }
}

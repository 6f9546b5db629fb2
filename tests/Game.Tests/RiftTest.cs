/*
 * Mounts the "균열해체" rune in slot 3 or 2, then lets an instantiated rift with damage 10 hit a live
 * block twice so it totals 20, and plays its "attack" state. Only slot 3 spawns a follow-up
 * attack, whose damage is the total times the rune's value and which takes exactly that from the
 * block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RiftTest : GameTest
{
    [Theory]
    [InlineData("균열해체", 3)]
    [InlineData("균열해체", 2)]
    public void RuneInSlotThreeSpawnsTheFollowUpForTheTotal(string runeId, int slot)
    {
        RunUntil(() => AutoManager.Instance.boxCount > 0);
        var rune = new DataObtainRune(RuneManager.dataRuneList.First(r => r.id == runeId), 0) { moutingIndex = slot };
        RuneEffectManager.Instance.SettingMountingData(new List<DataObtainRune> { rune });
        var rift = Object.Instantiate(SceneBuilder.RiftPrefab());
        rift.damage = 10;
        var col = rift.GetComponent<Collider2D>();
        var anim = rift.GetComponent<Animator>();

        var target = Object.FindObjectsOfType<Block>().First(b => b.gameObject.activeInHierarchy).GetComponent<Damaged>();
        target.OnTriggerEnter2D(col);
        target.OnTriggerEnter2D(col);
        Assert.Equal(20f, rift.totalD);
        anim.Play("attack");
        EngineHost.Step(0.02f);

        var spawned = Object.FindObjectsOfType<RiftRuneAttack>().Where(a => a.gameObject.activeInHierarchy).ToArray();
        // Slot 2 must spawn nothing, so the test ends there.
        bool fits = runeId == "균열해체" && slot == 3;
        Assert.Equal(fits ? 1 : 0, spawned.Length);
        if (!fits) return;
        Assert.Equal(20f * rune.realValue, spawned[0].damage, 3);
        float hp = target.GetComponent<IDamaged>().hp;
        target.OnTriggerEnter2D(spawned[0].GetComponent<Collider2D>());
        Assert.Equal(hp - 20f * rune.realValue, target.GetComponent<IDamaged>().hp, 3);
        Assert.Empty(EngineHost.Errors);
    }
}

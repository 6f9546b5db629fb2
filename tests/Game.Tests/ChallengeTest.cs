/*
 * Plays challenge tower floors and checks boss setup, box spawning, the box limit, boss skills,
 * and the next-stage and retry reloads. Start sets the level, starts the challenge and steps one
 * frame, then returns the new manager. HitAll damages everything on the field. In these tests
 * tower.score follows the boss's hp, so each expected score is the boss hp at that point.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneBuilder;
using static UnityEngine.EngineHost;

public class ChallengeTest : GameTest
{
    static MainChallengeManager Start(int level)
    {
        DataChallenge.CurrentLevel = level;
        Game.StartChallenge();
        Step(0.02f);
        return MainChallengeManager.Instance;
    }

    [Fact]
    public void TheTowerSpawnsItsBossAndClearsIntoABox()
    {
        var tower = Start(3);
        var boss = tower.bossList[0];
        // Level 3 has a dash boss with 2800 hp, the title "Challenge 3F" and a description ending
        // in " 29".
        Assert.Equal(("DashBoss(Clone)", 2800f, 2800f), (boss.name, boss.maxhp, tower.score));
        Assert.Equal(("Challenge 3F", true), (tower.stageTitleText.text, tower.stageDescText.text.EndsWith(" 29")));
        // After 3 seconds the tower is in play with 20 boxes created, and another 1.1 seconds adds
        // one more.
        Run(3f);
        Assert.Equal((IngameState.Play, 20), (tower.ingameState, tower.createBoxCount));
        Run(1.1f);
        Assert.Equal(21, tower.createBoxCount);
        var start = boss.transform.position;
        // A hit of -140 and then five hits of 140 must leave the boss in place between them.
        // Afterward the score is 2240, the gauge is 2240 / 2800 = 0.8 and the animator is in
        // "dash".
        HitAll(-140);
        for (int i = 0; i < 5; i++)
        {
            Assert.True(start == boss.transform.position);
            HitAll(140);
        }
        Assert.Equal((2240f, 0.8f, "dash"), (tower.score, tower.hpFillImage.fillAmount, boss.GetComponent<Animator>().CurrentState));
        Assert.InRange(boss.transform.position.y, 0f, 4f);
        // Finishing the boss clears the floor, raises the best level to 4 and fills slot 0 with a
        // level 3 box. A later Fail call leaves the state at Clear.
        HitAll(2240);
        Assert.Equal((IngameState.Clear, 4), (tower.ingameState, DataChallenge.BestLevel));
        Assert.Equal(3, DataObtainBox.GetAt(0).ChallengeLevel);
        tower.Fail();
        Assert.Equal(IngameState.Clear, tower.ingameState);
        RunUntil(() => tower.ingameState == IngameState.End);
        Assert.Empty(Errors);
    }

    [Fact]
    public void TheTowerFailsWhenItsBoxesReachTheLimit()
    {
        var tower = Start(3);
        (int best, string boxes) = (DataChallenge.BestLevel, DataObtainBox.SaveData);
        // With no hits, boxes pile up until the tower ends. Best level and box slots stay
        // unchanged, and 29 or 30 boxes remain.
        RunUntil(() => tower.ingameState > IngameState.Play, 30f);
        Assert.Equal((IngameState.End, best, boxes), (tower.ingameState, DataChallenge.BestLevel, DataObtainBox.SaveData));
        Assert.InRange(tower.boxCount, 29, 30);
        Run(1f);
        // Nothing was posted for this player, so no stage/save.php either.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Saved());
    }

    [Fact]
    public void AGenBlockThrowsBlocksFromTheFirstPoolInPlay()
    {
        Start(15);
        Run(1.1f);
        var at = new Vector3(2, 2, 0);
        var gen = ObjectPoolManager.Instance.blockPoolList[3].PopObject() as Block;
        gen.Gen(at);
        // The gen block from pool 3 throws eight pool 0 blocks, all at its own spawn position.
        Assert.Equal(8, Object.FindObjectsOfType<Block>().Count(b => b.pool == ObjectPoolManager.Instance.blockPoolList[0] && b.transform.position == at));
    }

    [Fact]
    public void TheBoxCountWarnsAtTheLimitAndNextStageAndRetryReload()
    {
        var tower = Start(0);
        var anim = tower.GetComponent<Animator>();
        while (tower.boxCount <= 30) (ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block).Gen(Vector3.zero);
        Assert.Equal("Danger", anim.CurrentState);
        HitAll(50);
        Assert.Equal("Normal", anim.CurrentState);
        // NextStage moves to level 1, whose boss has 1600 hp. The reference is refreshed before
        // Retry so the test can show that Retry builds a different manager.
        tower.NextStage();
        Step(0.02f);
        Assert.Equal((1, 1600f), (DataChallenge.CurrentLevel, MainChallengeManager.Instance.bossList[0].maxhp));
        tower = MainChallengeManager.Instance;
        tower.Retry();
        Step(0.02f);
        Assert.NotSame(tower, MainChallengeManager.Instance);
    }

    [Fact]
    public void ADivideBossThrowsBlocksAndReleasesItsChildren()
    {
        var tower = Start(1);
        var boss = tower.bossList[0];
        // Level 1's divide boss starts at 3200. The first four hits add no boxes and the fifth
        // throws two. After 1600 damage in total it leaves two 800 hp children and one BossDie
        // effect, and killing both clears the floor.
        Assert.Equal(3200f, tower.score);
        for (int i = 0; i < 4; i++) HitAll(1);
        Assert.Equal(0, tower.boxCount);
        HitAll(1);
        Assert.Equal(2, tower.boxCount);
        HitAll(1595);
        Assert.Equal(new[] { 800f, 800f }, tower.bossList.Where(b => b.gameObject.activeSelf).Select(b => b.maxhp));
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "BossDie(Clone)");
        HitAll(800);
        Assert.Equal(IngameState.Clear, tower.ingameState);
    }

    [Fact]
    public void AHealBossHealsIsInvulnerableAndMakesBlocks()
    {
        var tower = Start(2);
        var boss = tower.bossList[0];
        // After 500 damage, 5.1 seconds and 500 more, both hp and score read 1700.
        HitAll(500);
        Run(5.1f);
        HitAll(500);
        Assert.Equal((1700f, 1700f), (boss.hp, tower.score));
        // While paused for 4.5 seconds the boss heals from 1700 to 1920. Ten boxes appear beyond
        // those counted in createBoxCount: two plus a batch of eight.
        tower.ingameState = IngameState.Pause;
        int made = tower.boxCount - tower.createBoxCount;
        Run(4.5f);
        Assert.Equal((1920f, 1920f), (boss.hp, tower.score));
        Assert.Equal(made + 2 + 8, tower.boxCount - tower.createBoxCount);
        // After negative damage and a forced heal animation, hp reads 2200 and the animator is
        // back in "init".
        boss.OnDamaged(-1000);
        var anim = boss.GetComponent<Animator>();
        anim.Play("heal", 0, 0);
        Step(0.02f);
        Assert.Equal((2200f, "init"), (boss.hp, anim.CurrentState));
    }
}

using UnityEngine;
using Xunit;

public class ChallengeTest : GameTest
{
    static MainChallengeManager Start(int level)
    {
        DataChallenge.CurrentLevel = level;
        Game.StartChallenge();
        EngineHost.Step(0.02f);
        return MainChallengeManager.Instance;
    }

    [Fact]
    public void TheTowerSpawnsItsBossAndClearsIntoABox()
    {
        var tower = Start(3);
        var boss = tower.bossList[0];
        Assert.Equal(("DashBoss(Clone)", 2800f, 2800f), (boss.name, boss.maxhp, tower.score));
        Assert.Equal(("Challenge 3F", "Defeat the boss before the boxes pile up! Box limit: 29"), (tower.stageTitleText.text, tower.stageDescText.text));
        EngineHost.Run(3f);
        Assert.Equal((IngameState.Play, 20), (tower.ingameState, tower.createBoxCount));
        EngineHost.Run(1.1f);
        Assert.Equal(21, tower.createBoxCount);
        SceneBuilder.HitAll(700);
        Assert.Equal((2100f, 0.75f), (tower.score, tower.hpFillImage.fillAmount));
        SceneBuilder.HitAll(2100);
        Assert.Equal((IngameState.Clear, 4), (tower.ingameState, DataChallenge.BestLevel));
        Assert.Equal(3, DataObtainBox.GetAt(0).ChallengeLevel);
        RunUntil(() => tower.ingameState == IngameState.End);
        Assert.False(boss.gameObject.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NextStageAndRetryLoadTheTowerAnew()
    {
        var tower = Start(0);
        tower.NextStage();
        EngineHost.Step(0.02f);
        Assert.NotSame(tower, MainChallengeManager.Instance);
        Assert.Equal((1, 1600f), (DataChallenge.CurrentLevel, MainChallengeManager.Instance.bossList[0].maxhp));
        tower = MainChallengeManager.Instance;
        tower.Retry();
        EngineHost.Step(0.02f);
        Assert.NotSame(tower, MainChallengeManager.Instance);
        Assert.Equal((1, IngameState.Ready), (DataChallenge.CurrentLevel, MainChallengeManager.Instance.ingameState));
    }

    [Fact]
    public void TheBoxCountPlaysDangerAtTheLimit()
    {
        var tower = Start(0);
        var anim = tower.GetComponent<Animator>();
        RunUntil(() => tower.boxCount == 30, 20f);
        Assert.Equal("Danger", anim.CurrentState);
        SceneBuilder.HitAll(1);
        Assert.Equal("Danger", anim.CurrentState);
        SceneBuilder.HitAll(50);
        Assert.Equal("Normal", anim.CurrentState);
    }
}

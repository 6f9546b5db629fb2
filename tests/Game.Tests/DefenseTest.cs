/*
 * Starts story mode and checks the defense scene. It checks where the walls, the effect transform
 * and the hero start, and that the animator switches between "Danger" and "Normal" against the
 * stage time. It checks that the camera follows the hero only after a delay, and that Retry
 * replaces the singleton instance.
 */
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class DefenseTest : GameTest
{
    [Fact]
    public void TheDefenseIsPlacedFromTheCameraCountsBoxesFollowsTheHeroAndRetries()
    {
        Game.StartStory();
        Step(0.02f);
        var defense = DefenseManage.Instance;
        var cam = MainManager.Instance.mainCamera.transform;
        var hero = MainManager.Instance.charactor.transform;
        var bottom = new Vector3(0, -3, 0);
        Assert.True(defense.WallTop.transform.position == new Vector3(0, 8, 0) && defense.WallBottom.transform.position == bottom);
        Assert.True(defense.etcTransform.position == bottom && hero.position == bottom);
        var anim = defense.GetComponent<Animator>();
        int time = DataMap.CurrentMap.CurrentStage.time;
        // Setting the count to the stage time and then one past it drives the animator to
        // "Danger"; one below brings back "Normal".
        defense.boxCount = time;
        defense.boxCount = time + 1;
        Assert.Equal("Danger", anim.CurrentState);
        defense.boxCount = time - 1;
        Assert.Equal("Normal", anim.CurrentState);
        hero.position = new Vector3(5, -3, 0);
        Run(0.9f);
        Assert.Equal(0f, cam.position.x);
        RunUntil(() => cam.position.x > 4.99f, 2f);
        defense.Retry();
        Step(0.02f);
        Assert.NotSame(defense, DefenseManage.Instance);
    }
}

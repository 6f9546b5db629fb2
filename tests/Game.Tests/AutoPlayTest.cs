/*
 * Checks auto play. Once boxes are present the reward coin and exp are positive, and destroying
 * every box adds exactly those amounts to the player's coin and exp before new boxes appear.
 */
using UnityEngine;
using Xunit;

public class AutoPlayTest : GameTest
{
    [Fact]
    public void ClearingAWaveSavesTheRewardAndDropsTheNextWave()
    {
        var auto = AutoManager.Instance;
        RunUntil(() => auto.boxCount > 0);
        EngineHost.Run(0.5f);
        long coin = Game.Coin, exp = Game.Exp, rewardCoin = auto.RewardCoin, rewardExp = auto.RewardExp;
        Assert.True(rewardCoin > 0 && rewardExp > 0);

        RunUntil(() => { SceneBuilder.HitAll(1000); return auto.boxCount == 0; });
        RunUntil(() => Game.Coin != coin, 5f);

        Assert.Equal(coin + rewardCoin, Game.Coin);
        Assert.Equal(exp + rewardExp, Game.Exp);
        RunUntil(() => auto.boxCount > 0, 2f);
        Assert.Empty(EngineHost.Errors);
    }
}

/*
 * Checks that the shared NetworkingManager's save requests change the coin, cash, token and exp
 * balances and post each part's save data, and that mail rewards and in-app purchases add their
 * rewards. Each test queues calls, runs the engine briefly so they complete, and only then
 * inspects game state and the posted data. The purchase test covers the server refusing and then
 * accepting payment.
 */
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class SaveTest : GameTest
{
    static NetworkingManager Net { get { return NetworkingManager.Instance; } }

    [Fact]
    public void SavesChangeTheBalancesAndPostEachPartsSaveData()
    {
        // Put one box, mask, pet and rune into the obtain lists before saving, so their save data
        // has an entry.
        DataObtainBox.Add(0);
        DataObtainMask.Add(1, 0);
        DataObtainPet.Add();
        RuneManager.dataObtainRuneList.Add(new DataObtainRune(RuneManager.dataRuneList[0], 1));

        Net.StartSaveGood(100, 10, 20);
        Net.SaveObtainMaskAndBox(100, 10, 20, 30, 5, 1, 2);
        Net.SaveObtainRune(100, 10, 20, 30, 5, 1, 2);
        Net.SaveObtainPet(100, 10, 20, 30, 5, 1, 2);
        Net.StartSaveStageClear(-1, 100, 10, 20, 30);
        Net.StartAutoSave(100, 10, 20, 30);
        Net.StartSaveSkillData(5, 1);
        Net.StartSavePointData(1);
        Net.StartResetPointData(2);
        Net.DeckBuy(1, 2);
        Net.DeckSave();
        Net.BoxStart(0);
        // Half a second of engine time lets every queued request above finish before the asserts
        // read state.
        EngineHost.Run(0.5f);

        // Each expected balance is written as a sum of per-call terms, so changing one call's
        // arguments means editing only its term.
        Assert.Equal(3 * 95 + 100 + 100 - 5 + 100, Game.Coin);
        Assert.Equal(3 * 18 + 20 + 20 - 2 + 20 - 2, Game.Cash);
        Assert.Equal(3 * 9 + 10 + 10 - 1 + 10 - 1, Game.TrollToken);
        Assert.Equal(5 * 30, Game.Exp);
        Assert.Equal(1, DeckManager.maxDeckIndex);
        // Posted fields are compared with each part's own save data rather than fixed strings.
        var saved = Saved();
        Assert.Equal(DataObtainMask.SaveData, saved["OBTAIN_MASK"]);
        Assert.Equal(DataObtainBox.SaveData, saved["OBTAIN_BOX"]);
        Assert.Equal(RuneManager.SaveData, saved["obtain_rune_data"]);
        Assert.Equal(DataObtainPet.SaveData, saved["PET_DATA"]);
        Assert.Equal(DataMap.SaveChallengeableMapStages(), saved["CHALLENGEABLE_STAGE_INDEX"]);
        Assert.Equal(DataSkill.SaveData(), saved["SKILL_DATA"]);
        Assert.Equal(DataPoint.DamageLevel.ToString(), saved["DAMAGE_LEVEL"]);
        Assert.Equal(DeckManager.deckIndex.ToString(), saved["deckIndex"]);
        Assert.Equal(Game.Level.ToString(), saved["level"]);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MailRewardAndPurchaseAddTheRewardsAndStartThePackageTime()
    {
        var box = DataObtainBox.AddByFree(1);
        Net.StartSaveMailReward(1, box);
        EngineHost.Run(0.1f);
        Assert.True(DataPackage.isOnExpBoost);
        Assert.True(ObtainMaskManager.Instance.resultCanvas.enabled);
        Assert.Equal(box.RewardCoin, Game.Coin);
        Assert.Equal(box.RewardCash, Game.Cash);
        Assert.Equal(box.RewardExp, Game.Exp);

        var package = DataPackage.GetAt(3);
        long coin = Game.Coin;
        // Snapshot balances so the refused purchase can be shown to leave them unchanged.
        int cash = Game.Cash, token = Game.TrollToken, bought = GoogleAdsManager.buyCash;
        IAPManager.Instance.buyIndex = 3;
        Game.purchaseLoadingPanelObj.SetActive(true);
        FB.LoggedEvents.Clear();
        // With Paid false the server refuses, giving the unpaid alert and no logged event.
        Net.StartSaveBuyInApp(3, null);
        EngineHost.Run(0.1f);
        Assert.Equal(("The purchase was not paid.", coin, cash, token), (Game.alertText.text, Game.Coin, Game.Cash, Game.TrollToken));
        Assert.Empty(FB.LoggedEvents);

        GameServer.Server.Paid = true;
        Net.StartSaveBuyInApp(3, null);
        EngineHost.Run(0.1f);
        // Clear the flag again so later purchases are refused as before.
        GameServer.Server.Paid = false;
        Assert.Equal(coin + package.rewardCoin, Game.Coin);
        Assert.Equal(cash + package.rewardCash, Game.Cash);
        Assert.Equal(token + package.rewardToken, Game.TrollToken);
        Assert.Equal(bought + package.rewardCash, GoogleAdsManager.buyCash);
        Assert.False(Game.purchaseLoadingPanelObj.activeSelf);
        Assert.Equal("purchase " + package.price + " KRW productId=" + IAPManager.productIds[3], Assert.Single(FB.LoggedEvents));
        Assert.Empty(EngineHost.Errors);
    }
}

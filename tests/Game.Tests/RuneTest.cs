/*
 * Tests the rune deck, the RuneList selection rules and the auto mode rewards, which read many
 * static bonuses. Rune builds an owned rune with a slot, deck and value and adds it to the global
 * list, and UpdateDeck must run before the effects change. Item builds a RuneList by hand. Dispose
 * resets every static bonus the tests touch, since statics outlive a test.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuneTest : GameTest, IDisposable
{
    static AutoManager Auto { get { return AutoManager.Instance; } }

    /// <summary>
    /// Clears the owned runes and bonuses, and puts each package timer back at -1.
    /// </summary>
    public void Dispose()
    {
        RuneManager.dataObtainRuneList.Clear();
        DataPoint.CoinPlusLevel = 0;
        DataPackage.SetRemainPackageSeconds(0, -1);
        DataPackage.SetRemainPackageSeconds(1, -1);
        ClanManager.coinPlus = ClanManager.expPlus = 1;
        UnityAdsController.remainSecondsBoost = 0;
    }

    /// <summary>
    /// Slot -1 leaves the rune unmounted.
    /// </summary>
    static DataObtainRune Rune(string id, int slot, float value, int deck = 0)
    {
        var rune = new DataObtainRune(RuneManager.dataRuneList.First(r => r.id == id), 2) { moutingIndex = slot, deckIndex = deck, realValue = value };
        RuneManager.dataObtainRuneList.Add(rune);
        return rune;
    }

    // A rune inventory entry as the RuneList prefab holds it.
    static RuneList Item(DataObtainRune rune)
    {
        var go = SceneBuilder.Obj("RuneList");
        var item = go.AddComponent<RuneList>();
        item.selectImg = SceneBuilder.Child<Image>("Select", go.transform);
        item.selectImg.enabled = false;
        item.iconImg = SceneBuilder.Child<Image>("Icon", go.transform);
        item.used = SceneBuilder.Obj("Used", go.transform);
        item.gradeText = SceneBuilder.Child<Text>("Grade", go.transform);
        SceneBuilder.Activate(go);
        item.Init(rune);
        return item;
    }

    [Fact]
    public void TheDecksMountedRunesGiveTheirEffects()
    {
        // Only deck 0 counts: 술수 in slot 4 gives 1 + 0.3 = 1.3, while the deck 1 rune and other
        // slots give 1, and an empty slot gives an empty name.
        Rune("술수", 4, 0.3f);
        Rune("깨달음", 4, 0.4f, 1);
        RuneManager.Instance.UpdateDeck();
        RuneEffectManager runes = RuneEffectManager.Instance;
        Assert.Equal(1.3f, runes.GetRuneEff(4, "술수"));
        Assert.Equal(1f, runes.GetRuneEff(4, "깨달음"));
        Assert.Equal(1f, runes.GetRuneEff(3, "술수"));
        Assert.Equal("술수", runes.GetRuneName(4));
        Assert.Equal(string.Empty, runes.GetRuneName(0));
    }

    [Fact]
    public void CooldownFactorNeedsShortSkillsAndTheSet()
    {
        // Every used skill slot holds skill 0. Mounted as a set at skill level 1, the runes give
        // 0.8 × 0.9 = 0.72; at level 0 only the 0.9 stays, and without 전투태세2 only the 0.8.
        for (int slot = 0; slot < 5; slot++) DataSkill.SetUsedSkill(0, slot, 0);
        DataSkill.GetAt(0).CurrentLevel = 1;
        Rune("전투태세1", 1, -0.2f);
        var second = Rune("전투태세2", 2, -0.2f);
        Rune("완성된전투태세", 3, -0.1f);
        RuneManager.Instance.UpdateDeck();
        Assert.Equal(0.8f * 0.9f, RuneEffectManager.Instance.coolEff, 4);

        DataSkill.GetAt(0).CurrentLevel = 0;
        RuneManager.Instance.UpdateDeck();
        Assert.Equal(0.9f, RuneEffectManager.Instance.coolEff, 4);

        second.moutingIndex = -1;
        DataSkill.GetAt(0).CurrentLevel = 1;
        RuneManager.Instance.UpdateDeck();
        Assert.Equal(0.8f, RuneEffectManager.Instance.coolEff, 4);
    }

    [Fact]
    public void RuneListShowsTheRuneAndSelectsByMode()
    {
        // Four copies with only the first mounted, so only it shows the used mark.
        var runes = Enumerable.Range(0, 4).Select(i => Item(Rune("술수", i == 0 ? 4 : -1, 0.1f))).ToArray();
        Assert.Equal("S", runes[0].gradeText.text);
        Assert.Equal(Color.green, runes[0].gradeText.color);
        Assert.Same(RuneManager.dataRuneList.First(r => r.id == "술수").sprite, runes[0].iconImg.sprite);
        Assert.Equal(new[] { true, false }, runes.Take(2).Select(r => r.used.activeSelf));

        RuneManager manager = RuneManager.Instance;
        // Normal mode keeps one selection, clear mode toggles many, and mix mode stops at three,
        // so a fourth click does nothing until one is deselected.
        runes[0].OnPointerClick(null);
        runes[1].OnPointerClick(null);
        Assert.Equal(new[] { false, true }, runes.Take(2).Select(r => r.selectImg.enabled));

        manager.isClearMode = true;
        runes[2].OnPointerClick(null);
        runes[1].OnPointerClick(null);
        Assert.Equal(new[] { false, false, true }, runes.Take(3).Select(r => r.selectImg.enabled));

        manager.isClearMode = false;
        manager.isMixMode = true;
        runes[2].ForceSelect(false);
        foreach (var r in runes) r.OnPointerClick(null);
        Assert.Equal(new[] { true, true, true, false }, runes.Select(r => r.selectImg.enabled));
        Assert.Equal(3, manager.selectCountToMix);
        runes[1].OnPointerClick(null);
        runes[3].OnPointerClick(null);
        Assert.Equal(new[] { true, false, true, true }, runes.Select(r => r.selectImg.enabled));
        Assert.Equal(3, manager.selectCountToMix);
    }

    [Fact]
    public void RewardsMultiplyEveryBonusAndAreShown()
    {
        // With no bonus, the reward coin is 0.3 of the stage coin, truncated.
        long coin = DataMap.CurrentMap.CurrentStage.coin, exp = DataMap.CurrentMap.CurrentStage.exp;
        Assert.Equal((long)(coin * 0.3f), Auto.RewardCoin);
        DataObtainMask.LoadMember("0,0,0,-1,1,1,0,1,2,1.5\n", 0);
        DataObtainPet.LoadMember("3,20\n4,50\n", 0, 1);
        DataPoint.CoinPlusLevel = 10;
        DataPackage.SetRemainPackageSeconds(0, 100);
        Rune("술수", 4, 0.5f);
        RuneManager.Instance.UpdateDeck();
        ClanManager.coinPlus = 2;
        // InRange allows one less than the truncated product for float rounding; clan bonuses of
        // 0.5 and 5000 give 6.48 and 6480 times the stage coin.
        Assert.InRange(Auto.RewardCoin, (long)(coin * 12.96) - 1, (long)(coin * 12.96));
        Assert.Equal((long)(exp * 0.3f * 1.5f), Auto.RewardExp);

        ClanManager.coinPlus = 0.5f;
        Assert.InRange(Auto.RewardCoin, (long)(coin * 6.48) - 1, (long)(coin * 6.48));
        ClanManager.coinPlus = 5000;
        Assert.InRange(Auto.RewardCoin, (long)(coin * 6480) - 1, (long)(coin * 6480));

        DataObtainPet.SetUseIndex(0, 1);
        DataPackage.SetRemainPackageSeconds(1, 100);
        // Adds 깨달음 in slot 4 and removes the first owned rune, 술수, so the deck swaps bonuses.
        Rune("깨달음", 4, 0.5f).deckIndex = 0;
        RuneManager.dataObtainRuneList.RemoveAt(0);
        RuneManager.Instance.UpdateDeck();
        UnityAdsController.remainSecondsBoost = 100;
        ClanManager.expPlus = 2;
        Assert.InRange(Auto.RewardExp, (long)(exp * 12.15) - 1, (long)(exp * 12.15));

        // Hits every block until the shown reward matches RewardCoin in N0 format, then checks
        // that the exp text is the exp rate in P2.
        RunUntil(() => Auto.boxCount > 0);
        EngineHost.Run(0.5f);
        RunUntil(() => { SceneBuilder.HitAll(1000); return Auto.rewardText.text == Auto.RewardCoin.ToString("N0"); });
        Assert.Equal(Game.GetExpRate(Auto.RewardExp, Game.Level).ToString("P2"), Auto.expRewardText.text);
        Assert.Empty(EngineHost.Errors);
    }
}

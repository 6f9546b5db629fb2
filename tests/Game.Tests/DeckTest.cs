/*
 * Checks deck switching, buying locked decks and the auto-play skill bar. Dispose resets the
 * static deck indices, the skill unlock level and the obtained runes after each test so they do
 * not carry into later tests. Switching decks pushes the chosen deck's skill, pet, mask and rune
 * into several managers at once and saves deckIndex. Buying decks spends gems or mask tokens at a
 * price set by how many decks are already unlocked.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeckTest : GameTest, IDisposable
{
    static DeckManager Decks { get { return UnityEngine.Object.FindObjectsOfType<DeckManager>()[0]; } }
    static AutoManager Auto { get { return AutoManager.Instance; } }

    public void Dispose()
    {
        DeckManager.deckIndex = DeckManager.maxDeckIndex = 0;
        DataSkill.UnlockLevel = 1;
        RuneManager.dataObtainRuneList.Clear();
    }

    [Fact]
    public void SwitchingDecksShowsTheNewDeckAndSavesIt()
    {
        DeckManager.maxDeckIndex = 1;
        DataSkill.SetUsedSkill(1, 0, 5);
        // Deck 1 gets skill 5 in slot 0, pet 3 at +15%, mask 2, and a rune mounted at place 4.
        DataObtainPet.LoadMember("3,15\n", -1, 0);
        DataObtainMask.LoadMember("2,1,0,-1,1,1,0.1,1,1.5,1.5\n", -1, 0);
        var rune = new DataObtainRune(RuneManager.dataRuneList.First(r => r.id == "술수"), 0) { moutingIndex = 4, deckIndex = 1 };
        RuneManager.dataObtainRuneList.Add(rune);

        Decks.SelectDeck(1);
        Assert.Equal(1, DeckManager.deckIndex);
        Assert.Same(DataSkill.GetAt(5).sprite, SkillManager.Instance.slotImages[0].sprite);
        Assert.Equal("Pet 3 +15%", PetManager.Instance.petText.text);
        Sprite mask = DataMask.GetAt(2).sprite;
        Assert.All(new[] { MaskManager.Instance.maskImage.sprite, Game.maskImage.sprite, MainManager.Instance.maskRenderer.sprite }, s => Assert.Same(mask, s));
        Assert.Equal("술수", RuneEffectManager.Instance.GetRuneName(4));
        // The selected tab 1 has alpha 1 and the other tabs 0.5.
        Assert.Equal(new[] { 0.5f, 1f, 0.5f }, Decks.deckTab.Select(t => t.alpha));
        Assert.Same(DataSkill.GetAt(5).sprite, Auto.activeSkillIcon.sprite);
        RunUntil(() => Saved().ContainsKey("deckIndex"));
        Assert.Equal("1", Saved()["deckIndex"]);

        // Selecting the same deck again must keep the same skill icon objects.
        SkillIcon[] icons = Auto.skillIconList.ToArray();
        Decks.SelectDeck(1);
        Assert.Equal(icons, Auto.skillIconList);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(0, 2, "200", "500")]
    [InlineData(1, 2, "500", "1,000")]
    public void ALockedDeckOpensTheBuyDialog(int max, int index, string dia, string token)
    {
        // The price follows the unlocked maximum, not the selected index. Both cases select index
        // 2: with max 0 the price is 200 gems or 500 tokens, and with max 1 it is 500 gems or
        // 1,000 tokens. The deck index stays 0.
        DeckManager.maxDeckIndex = max;
        Decks.SelectDeck(index);
        Assert.True(Decks.canvasBuyDeck.enabled);
        Assert.Equal(dia, Decks.textNeedDia.text);
        Assert.Equal(token, Decks.textNeedToken.text);
        Assert.Equal(0, DeckManager.deckIndex);
    }

    [Fact]
    public void BuyingADeckUnlocksItsTab()
    {
        Decks.SelectDeck(1);
        // A grant of 1000 tokens and 200 gems pays exactly for deck 1 by gems and deck 2 by
        // tokens, leaving 0 of each.
        NetworkingManager.Instance.StartSaveGood(0, 1000, 200);
        EngineHost.Run(0.1f);
        Decks.BuyDeckByDia();
        Assert.False(Decks.canvasBuyDeck.enabled);
        RunUntil(() => DeckManager.maxDeckIndex == 1);
        Assert.Equal(0, Game.Cash);
        Decks.SelectDeck(1);
        Assert.Equal(1, DeckManager.deckIndex);

        Decks.SelectDeck(2);
        Decks.BuyDeckByToken();
        RunUntil(() => DeckManager.maxDeckIndex == 2);
        Assert.Equal(0, Game.TrollToken);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BuyingADeckWithTooLittleAlerts()
    {
        Decks.SelectDeck(1);
        // Each balance is one short of its price, 199 gems and 499 tokens. Both buys alert, the
        // max index stays 0 and the gems are untouched.
        Game.Cash = 199;
        Decks.BuyDeckByDia();
        Assert.False(Decks.canvasBuyDeck.enabled);
        Assert.Equal("Not enough gems.", Game.alertText.text);
        Decks.SelectDeck(1);
        Game.TrollToken = 499;
        Decks.BuyDeckByToken();
        Assert.Equal("Not enough mask tokens.", Game.alertText.text);
        EngineHost.Run(1f);
        Assert.Equal(0, DeckManager.maxDeckIndex);
        Assert.Equal(199, Game.Cash);
    }

    // Three open slots: none, skill 1, skill 2.
    static void Bar()
    {
        DataSkill.UnlockLevel = 3;
        DataSkill.SetUsedSkill(0, 0, -1);
        DataSkill.SetUsedSkill(0, 1, 1);
        DataSkill.SetUsedSkill(0, 2, 2);
    }

    [Fact]
    public void SkillBarShowsUsedSkillsAndKeepsTheChoice()
    {
        Bar();
        Auto.SettingSkills();
        EngineHost.Step(0.02f);
        Transform bar = Auto.skillIconsParentTf;
        // The bar has five children. With unlock level 3, slots 1 and 2 get skill icons, and slot
        // 0 gets none because its skill is -1.
        Assert.Equal(5, bar.childCount);
        Assert.Equal(new[] { false, true, true, false, false }, Enumerable.Range(0, 5).Select(i => bar.GetChild(i).GetComponent<SkillIcon>() != null));
        Assert.Same(Auto.defaultSkillIconSprite, Auto.activeSkillIcon.sprite);

        // Activating skill 2 shows its sprite and lights only the second icon.
        Auto.ActiveIcon(2);
        Assert.Same(DataSkill.GetAt(2).sprite, Auto.activeSkillIcon.sprite);
        Assert.Equal(new[] { false, true }, Auto.skillIconList.Select(i => i.onObj.activeSelf));

        // After the game restarts and the bar is set again, skill 2 must still be the selected
        // icon.
        SceneBuilder.StartGame();
        Bar();
        EngineHost.Step(0.02f);
        Assert.Same(SkillIcon.selectedSkillIcon, Auto.skillIconList[1]);
        Assert.Same(DataSkill.GetAt(2).sprite, Auto.activeSkillIcon.sprite);
        // The cooldown gauge is about half full after 3.5 seconds and empty after 4 more.
        EngineHost.Run(3.5f);
        Assert.InRange(Auto.activeSkillCollImage.fillAmount, 0.45f, 0.55f);
        EngineHost.Run(4f);
        Assert.Equal(0, Auto.activeSkillCollImage.fillAmount);
        Assert.Empty(EngineHost.Errors);
    }
}

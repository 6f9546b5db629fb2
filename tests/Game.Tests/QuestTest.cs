/*
 * Drives the quest cards of QuestManager for types 0 to 4, titled Story, Challenge, Play, Rank and
 * Videos. The constructor zeroes the ad and box counters and the best challenge level, then waits
 * for the manager's start, so every test begins at level 0. Part and Text read a child by index,
 * so the tests depend on the child order of cards and the info panel. Show selects a card before
 * opening its info.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTest : GameTest
{
    static QuestManager Quests { get { return QuestManager.Instance; } }
    static QuestDataManager Data { get { return QuestDataManager.Instance; } }
    static QuestList Card(int type) { return Quests.GetQuestListByQuestType(type); }
    /// <summary>
    /// On a card, child 0 is the title, 1 the progress and 3 the reward button image; on the info
    /// panel, 0 is the icon, 1 the bar, 2 the button and 3 to 9 the texts.
    /// </summary>
    static T Part<T>(Component c, int child) where T : Component { return c.transform.GetChild(child).GetComponent<T>(); }
    static string Text(Component c, int child) { return Part<Text>(c, child).text; }

    public QuestTest()
    {
        UnityAdsController.showCount = 0;
        BoxOpenQuest.boxOpenedCount = 0;
        DataChallenge.BestLevel = 0;
        RunUntil(() => Quests.isStartDone);
    }

    static void Show(int type)
    {
        Card(type).Go();
        Quests.OnClickShowQuestInfo();
    }

    [Fact]
    public void StartFillsEveryCardAtItsLevelAndSelectsTheFirst()
    {
        EngineHost.Run(1f);
        Assert.Equal(0, Quests.currentIndex);
        Assert.Equal(1f, Card(0).transform.localScale.x, 2);
        Assert.Equal(0.6f, Card(1).transform.localScale.x, 2);
        string[] titles = { "Story Lv.0", "Challenge Lv.0", "Play Lv.0", "Rank Lv.0", "Videos Lv.0" };
        for (int t = 0; t < 5; t++)
        {
            Assert.Same(Data.QuestDic[t][0], Card(t).questData);
            Assert.Equal(titles[t], Text(Card(t), 0));
        }
        Assert.Equal("Open 1 box", Text(Card(2), 1));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CardTextsReadEachTypesCounter()
    {
        DataMap.GetAt(0).ChallengeStageIndex = 4;
        DataChallenge.BestLevel = 7;
        Game.ChallengeRank = 250;
        UnityAdsController.showCount = 2;
        Quests.UiUpdate();
        // Each card's progress comes from the counter set above for its type; a value past the
        // goal is shown as is, as in 200 / 3.
        Assert.Equal(new[] { "4 / 6", "6 / 3", "Open 1 box", "250 / 1000", "2 / 1" }, new[] { 0, 1, 2, 3, 4 }.Select(t => Text(Card(t), 1)));
        DataChallenge.BestLevel = 200;
        Quests.UiUpdate();
        Assert.Equal("200 / 3", Text(Card(1), 1));
    }

    [Fact]
    public void ClearRulesAndTheRewardButtonColour()
    {
        // The Videos quest clears with one ad shown; a cleared card's button image turns yellow,
        // while an uncleared one stays gray.
        Assert.False(Card(4).IsCleared());
        UnityAdsController.showCount = 1;
        Card(4).Select();
        Assert.True(Card(4).IsCleared());
        Assert.Equal(Color.yellow, Part<Image>(Card(4), 3).color);
        Assert.Equal(Color.gray, Part<Image>(Card(0), 3).color);

        // Rank quests need 10,000 players and a rank of 1000 or better: 9999 players or rank 1001
        // fail.
        Game.ChallengeRank = 1000;
        Game.TotalUserNum = 9999;
        Assert.False(Card(3).IsCleared());
        Game.TotalUserNum = 10000;
        Assert.True(Card(3).IsCleared());
        Game.ChallengeRank = 1001;
        Assert.False(Card(3).IsCleared());

        // Level index 2 is past the last Videos quest, so no count clears it.
        Data.LevelIndexByQuestTypeDic[4] = 2;
        UnityAdsController.showCount = 99;
        Assert.False(Card(4).IsCleared());
    }

    [Fact]
    public void InfoPanelShowsGoalProgressAndRewards()
    {
        // Stage 3 of 6 gives 50.0% and a half-filled bar.
        DataMap.GetAt(0).ChallengeStageIndex = 3;
        Show(0);
        var info = Quests.questInfo;
        Assert.True(info.GetComponent<Canvas>().enabled);
        Assert.Equal(new[] { "Story Lv.0", "Story: reach stage 6 of Forest", "50.0% (3 / 6)", "1,000", "10", "5", "+1 Lv" },
            new[] { 3, 4, 5, 6, 7, 8, 9 }.Select(i => Text(info, i)));
        Assert.Equal(0.5f, Part<Image>(info, 1).fillAmount);
        Assert.Same(Data.SpriteByQuestTypeList[0], Part<Image>(info, 0).sprite);
        Assert.Equal(Color.gray, Part<Image>(info, 2).color);
    }

    [Fact]
    public void InfoPanelBarInvertsForRankClampsAndAFinishedTypeAlerts()
    {
        var info = Quests.questInfo;
        // The rank bar fills as goal over rank: 1000 / 4000 = 0.25, and 1000 / 10 clamps to 1.
        Game.ChallengeRank = 4000;
        Show(3);
        Assert.Equal(0.25f, Part<Image>(info, 1).fillAmount);
        Game.ChallengeRank = 10;
        Show(3);
        Assert.Equal(1f, Part<Image>(info, 1).fillAmount);
        Show(4);
        Assert.Equal("50.00 %", Text(info, 9));

        // The canvas is closed first, so its staying closed shows that a finished type alerts
        // instead of opening.
        info.GetComponent<Canvas>().enabled = false;
        Data.LevelIndexByQuestTypeDic[4] = 2;
        Show(4);
        Assert.False(info.GetComponent<Canvas>().enabled);
        Assert.Equal("Every quest of this kind is done.", Game.alertText.text);
    }

    [Fact]
    public void ClaimingAddsTheRewardsAndMovesTheCardOn()
    {
        // One ad saved through the network raises the show count to 1, which clears Videos Lv.0.
        NetworkingManager.Instance.SaveAds(0);
        RunUntil(() => UnityAdsController.showCount == 1);
        long coin = Game.Coin, cash = Game.Cash, exp = Game.Exp, token = Game.TrollToken;
        Card(4).Go();
        Quests.OnClickRewardBtn();
        EngineHost.Run(0.5f);
        // Lv.0 pays 500 coin, 5 cash, 50 exp and 2 tokens; after five ads, Lv.1 pays 2500 − 500 =
        // 2000 more coin, and neither claim earns a ban code.
        Assert.Equal(new long[] { coin + 500, cash + 5, exp + 50, token + 2 }, new long[] { Game.Coin, Game.Cash, Game.Exp, Game.TrollToken });
        Assert.Equal("Videos Lv.1", Text(Card(4), 0));
        Assert.Equal("1 / 5", Text(Card(4), 1));
        Assert.False(Quests.isRewardOnGoing);
        UnityAdsController.showCount = 5;
        Quests.OnClickRewardBtn();
        EngineHost.Run(0.5f);
        Assert.Equal(coin + 2500, Game.Coin);
        Assert.False(Saved().ContainsKey("ban_code"));
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(0, 0, "This quest is not finished yet.")]
    [InlineData(4, 2, "Every quest of this kind is done.")]
    [InlineData(3, 0, "Rank quests open once there are 10,000 players.")]
    public void ClaimRefusals(int type, int level, string alert)
    {
        long coin = Game.Coin;
        Data.LevelIndexByQuestTypeDic[type] = level;
        UnityAdsController.showCount = 9;
        Card(type).Go();
        Quests.OnClickRewardBtn();
        EngineHost.Run(0.5f);
        Assert.Equal(alert, Game.alertText.text);
        Assert.Equal(coin, Game.Coin);
    }

    [Fact]
    public void AnsweredQuestLevelOutOfStepBansTheClient()
    {
        UnityAdsController.showCount = 1;
        Card(4).Go();
        Quests.OnClickRewardBtn();
        EngineHost.Run(0.5f);
        // Resetting the local level after a claim makes the next claim repeat it, which the server
        // answers with ban code 301; a hand-built quest row sent directly gets 300.
        Data.LevelIndexByQuestTypeDic[4] = 0;
        Quests.UiUpdate();
        Quests.OnClickRewardBtn();
        EngineHost.Run(0.5f);
        Assert.Equal("301", Saved()["ban_code"]);

        NetworkingManager.Instance.QuestComplete(new QuestData("1\t5\t3\t0\t0\t0\t0\ta\ta\ta\ta\ta\t0\t-".Split('\t')));
        EngineHost.Run(0.5f);
        Assert.Equal("300", Saved()["ban_code"]);
    }

    [Fact]
    public void QuestPageButtonJumpsToAClaimableCardAndTheMarkFollows()
    {
        // A card that cannot be claimed keeps the page button on it with no clear mark; once an ad
        // clears Videos, the selection and the button move there and the mark shows until the
        // reward is taken.
        Card(2).Go();
        QuestAlertUpdater.Instance.OnClickQuestPage();
        Assert.Equal(2, Quests.currentIndex);
        EngineHost.Step(0.02f);
        Assert.False(Data.BtnQuestClear.activeSelf);

        NetworkingManager.Instance.SaveAds(0);
        RunUntil(() => UnityAdsController.showCount == 1);
        Assert.Equal(4, Quests.currentIndex);
        Assert.Equal("1 / 1", Text(Card(4), 1));
        Card(2).Go();
        QuestAlertUpdater.Instance.OnClickQuestPage();
        Assert.Equal(4, Quests.currentIndex);
        EngineHost.Step(0.02f);
        Assert.True(Data.BtnQuestClear.activeSelf);
        Quests.OnClickRewardBtn();
        EngineHost.Run(0.5f);
        Assert.False(Data.BtnQuestClear.activeSelf);
    }
}

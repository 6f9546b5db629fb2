/*
 * Checks how the networking singleton applies server answers: rewards added to cash, ad counters
 * and cooldowns, error alerts, the failure path to the NetworkingError scene, and request queuing.
 * Cash builds up across the first test, so each expected sum depends on the calls before it. The
 * failure theory sets the fake server's next result code before a request. It then steps the host
 * frame by frame while recording the loading dots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AnswerTest : GameTest
{
    static NetworkingManager Net { get { return NetworkingManager.Instance; } }

    [Fact]
    public void EventAndAdCalls()
    {
        // The hot-time reward is set to 25 through an environment variable for this one call. The
        // variable is cleared afterward so it does not reach other tests. The alert must be string
        // 413 formatted with 25.
        Environment.SetEnvironmentVariable("HOT_REWARD_CASH", "25");
        Net.CheckHotTime();
        EngineHost.Run(0.1f);
        Environment.SetEnvironmentVariable("HOT_REWARD_CASH", null);
        Assert.Equal(25, Game.Cash);
        Assert.Equal(string.Format(LocalizeManager.instance.GetString(413), 25), Game.alertText.text);

        // Sharing adds 7 cash: 25 + 7 = 32.
        Net.StartSaveSnsSharedCount(7);
        EngineHost.Run(0.1f);
        Assert.Equal(32, Game.Cash);

        // The show count is read first so the two ad calls can be shown to raise it by exactly
        // one. The ads add 5 cash (32 + 5 = 37). The ranges 299 to 300 and 599 to 600 allow for
        // time passing after the reward and boost cooldowns are set.
        int shown = UnityAdsController.showCount;
        Net.SaveAds(5);
        Net.SaveBoostAds();
        EngineHost.Run(0.1f);
        Assert.Equal(37, Game.Cash);
        Assert.Equal(shown + 1, UnityAdsController.showCount);
        Assert.InRange(UnityAdsController.remainSecondsRewardDia, 299, 300);
        Assert.Equal(QuestDataManager.ADS_WATCH, QuestManager.Instance.currentIndex);
        Assert.InRange(UnityAdsController.remainSecondsBoost, 599, 600);
        Assert.True(UnityAdsController.IsAdsBoost);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnOkAnswerAppliesThePresentRemainValuesAndAnErrorAnswerAlertsOnly()
    {
        // Coin is set first to show that founding a clan leaves it unchanged. Found grants 1000
        // cash and founding costs 100, leaving 900.
        Game.Coin = 777;
        ClanTest.Found();
        Assert.Equal(900, Game.Cash);
        Assert.Equal(777, Game.Coin);
        Assert.False(ClanManager.Instance.foundCanvas.enabled);

        // The found canvas is reopened so the test can show that an error answer leaves it open.
        // The second founding only alerts, and cash stays 900.
        ClanManager.Instance.foundCanvas.enabled = true;
        Net.ClanFound("again", "", 1, 0, 100);
        EngineHost.Run(0.1f);
        Assert.Equal("You already have a clan.", Game.alertText.text);
        Assert.Equal(900, Game.Cash);
        Assert.True(ClanManager.Instance.foundCanvas.enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Theory]
    [InlineData(501)]
    [InlineData(896)]
    [InlineData(18101901)]
    [InlineData(450)]
    public void AFailedAnswerShowsTheDotsForFiveSecondsThenLoadsNetworkingError(int code)
    {
        // A rune is added before the failing request so the test can check that the failure path
        // empties both rune lists and resets the rune index counter.
        RuneManager.dataObtainRuneList.Add(new DataObtainRune(RuneManager.dataRuneList[0], 1));
        GameServer.Server.NextResultCode = code;
        Net.StartSaveGood(0, 0, 0);
        var dots = new HashSet<string>();
        var alert = Net.errorAlert;
        EngineHost.Run(0.1f);
        // The first 0.1 seconds plus 235 steps of 0.02 seconds cover 4.8 seconds. Throughout, the
        // alert stays active, its text cycles through ".", "..", "..." and empty, and the scene
        // stays NewMenu.
        for (int i = 0; i < 235; i++)
        {
            Assert.True(alert.activeSelf);
            dots.Add(Net.errorAlertLoading.text);
            EngineHost.Step(0.02f);
        }
        Assert.Equal(new HashSet<string> { ".", "..", "...", "" }, dots);
        Assert.Equal("NewMenu", EngineHost.CurrentScene);

        // Within a further 0.4 seconds the NetworkingError scene must load. The game object is
        // then destroyed, the alert hidden and the rune data cleared.
        RunUntil(() => EngineHost.CurrentScene == "NetworkingError", 0.4f);
        Assert.False(Game);
        Assert.False(alert.activeSelf);
        Assert.Empty(RuneManager.dataObtainRuneList);
        Assert.Empty(RuneManager.dataRuneList);
        Assert.Equal(0, DataRune.indexCount);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RequestsRunOneAtATimeInCallOrderWithTheLoadingAlertFromThreeWaiting()
    {
        ClanTest.Found();
        var loading = Net.loadingAlert;
        bool seen = false;
        // Two chat submits in a row must never show the loading alert. Five in a row show it at
        // some point and hide it by the end, and the chat text proves the answers arrived in call
        // order.
        Net.ClanChatSubmit("a", 0);
        Net.ClanChatSubmit("b", 0);
        // The predicate always returns false, so RunUntil runs the full time and serves only to
        // record whether the alert was ever active.
        EngineHost.RunUntil(() => { seen |= loading.activeSelf; return false; }, 0.3f);
        Assert.False(seen);

        Net.ClanChatSubmit("c", 0);
        Net.ClanChatSubmit("d", 0);
        Net.ClanChatSubmit("e", 0);
        EngineHost.RunUntil(() => { seen |= loading.activeSelf; return false; }, 0.5f);
        Assert.True(seen);
        Assert.False(loading.activeSelf);
        Assert.Equal(": a\n: b\n: c\n: d\n: e\n", ClanManager.Instance.chatText.text);
        Assert.Empty(EngineHost.Errors);
    }
}

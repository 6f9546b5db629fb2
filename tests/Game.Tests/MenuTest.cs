/*
 * Drives the main menu scene through reloads. Reload loads "NewMenu" and runs 0.1 s of frames so
 * its start-up work finishes, and Menu searches afresh each time so it reads the manager of the
 * current scene. The tests set static game state, reload, then read the texts, pages, popups,
 * saved fields and scales the menu produced. They cover rank texts, the notice and tutorial shown
 * once, the nickname page rule, saving a pending mask option, the quit panel, coupons, the
 * challenge picker, the Facebook example scene and a full stage run.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTest : GameTest
{
    static NewMenuManager Menu { get { return Object.FindObjectOfType<NewMenuManager>(); } }

    static void Reload()
    {
        SceneManager.LoadScene("NewMenu");
        EngineHost.Run(0.1f);
    }

    [Fact]
    public void MenuStartShowsRanksPlaysMusicAndShowsNoticeAndTutorialOnce()
    {
        // With the notice flag off, the first reload adds the "notice" popup and opens the
        // tutorial; the second adds no popup and opens no page.
        NewMenuManager.noticeOn = false;
        int popups = IgaworksUnityPluginAOS.LiveOps.PopUps.Count;
        // Rank text is the rank over the player total: 250 / 10000 = 2.50% and 30 / 10000 = 0.30%.
        Game.StoryRank = 250;
        Game.ChallengeRank = 30;
        Game.TotalUserNum = 10000;
        // The challenge rank only shows once this stage index is set; without it, or with rank -1,
        // the next test expects "No rank yet".
        DataMap.GetAt(0).ChallengeStageIndex = 99;
        Reload();
        Assert.Equal("Top 2.50% (Rank 250)", Menu.StoryRankTextUi.text);
        Assert.Equal("Top 0.30% (Rank 30)", Menu.ChallengeRankTextUi.text);
        Assert.Equal(1, Game.bgmNormal.playCount);
        Assert.Equal("notice", IgaworksUnityPluginAOS.LiveOps.PopUps.Last());
        Assert.Equal("Tutorial", PageManager.Instance.currentPage);

        Reload();
        Assert.Equal(popups + 1, IgaworksUnityPluginAOS.LiveOps.PopUps.Count);
        Assert.Null(PageManager.Instance.currentPage);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RankTextsWithoutRankOrMask()
    {
        Game.ChallengeRank = 30;
        Game.TotalUserNum = 10000;
        Reload();
        Assert.Equal("No rank yet", Menu.StoryRankTextUi.text);
        Assert.Equal("No rank yet", Menu.ChallengeRankTextUi.text);
        DataMap.GetAt(0).ChallengeStageIndex = 99;
        Game.ChallengeRank = -1;
        Reload();
        Assert.Equal("No rank yet", Menu.ChallengeRankTextUi.text);
    }

    [Theory]
    [InlineData(6, "", "Nickname")]
    [InlineData(5, "", null)]
    [InlineData(6, "hero", null)]
    public void NicknamePageOnlyPastStageFiveWithoutNickname(int stage, string nickname, string page)
    {
        // Marks the story tutorial as seen; otherwise currentPage would hold "Tutorial", as in the
        // first test.
        PlayerPrefs.SetInt("tutorialStory", 1);
        DataMap.CurrentMap.CurrentStageIndex = stage;
        Game.nickname = nickname;
        Reload();
        Assert.Equal(page, PageManager.Instance.currentPage);
    }

    [Fact]
    public void PendingMaskOptionChangeIsSavedOnce()
    {
        // The test removes the key from the saved fields and expects the second reload not to post
        // it again, since the flag was cleared.
        DataObtainMask.isChangedMaskOption = true;
        Reload();
        var saved = Saved();
        Assert.False(DataObtainMask.isChangedMaskOption);
        Assert.True(saved.Remove("OBTAIN_MASK"));
        Reload();
        Assert.False(saved.ContainsKey("OBTAIN_MASK"));
    }

    [Fact]
    public void EscapeTogglesTheQuitPanelAndAutoViewOpens()
    {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.True(Game.quitConfirmPanelObj.activeSelf);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Step(0.02f);
        Assert.False(Game.quitConfirmPanelObj.activeSelf);
        Menu.OpenAutoView();
        Assert.True(AutoManager.Instance.GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void CouponFromTenCharactersIsSubmittedOnceAndClearsTheField()
    {
        var field = CouponInputField.instance.inputField;
        var button = Object.FindObjectOfType<BtnCouponReset>().GetComponent<Button>();
        // Coupons are read from this variable as code:amount pairs.
        System.Environment.SetEnvironmentVariable("GAME_COUPONS", "COUPON1234:250,COUPON5678:80");
        int cash = Game.Cash, beeps = Game.audioBeep.playCount;
        // Nine characters keep the button disabled; ten enable it.
        field.text = "COUPON123";
        EngineHost.Step(0.02f);
        Assert.False(button.interactable);
        field.text = "COUPON1234";
        EngineHost.Step(0.02f);
        button.Press();
        EngineHost.Run(0.1f);
        Assert.Equal(cash + 250, Game.Cash);
        Assert.Equal(beeps + 1, Game.audioBeep.playCount);
        Assert.Equal("", field.text);
        Assert.False(button.interactable);

        // Both an already used code and an unknown one must alert and leave cash at the first
        // reward.
        foreach (var code in new[] { "COUPON1234", "UNISSUED12" })
        {
            // Clearing the alert first shows that each pass writes it again.
            Game.alertText.text = "";
            field.text = code;
            EngineHost.Step(0.02f);
            button.Press();
            EngineHost.Run(0.1f);
            Assert.Equal(cash + 250, Game.Cash);
            Assert.Equal("Invalid coupon.", Game.alertText.text);
        }
    }

    [Fact]
    public void ChallengePickerMarksTheBestLevelAndGoSelects()
    {
        DataChallenge.BestLevel = 3;
        Reload();
        var items = Object.FindObjectsOfType<ChallengeList>().OrderBy(c => c.index).ToArray();
        // Only the best level is drawn white; every other item is black.
        Assert.Equal(new[] { 3 }, items.Where(i => i.GetComponent<Text>().color.Equals(Color.white)).Select(i => i.index));
        Assert.All(items.Where(i => i.index != 3), i => Assert.Equal(Color.black, i.GetComponent<Text>().color));

        // After a second the chosen item holds the level, stops taking raycasts and sits at full
        // scale, while item 0 shrinks to 0.33.
        items[5].Go();
        EngineHost.Run(1f);
        Assert.Equal(5, DataChallenge.CurrentLevel);
        Assert.False(items[5].GetComponent<Text>().raycastTarget);
        Assert.True(items[0].GetComponent<Text>().raycastTarget);
        Assert.Equal(1f, items[5].transform.localScale.x, 2);
        Assert.Equal(0.33f, items[0].transform.localScale.x, 2);
    }

    [Fact]
    public void FacebookMenusReachTheSdkAndShowItsAnswers()
    {
        SceneManager.LoadScene("FacebookExample");
        var token = Object.FindObjectOfType<AccessTokenMenu>();
        var events = Object.FindObjectOfType<AppEvents>();
        var links = Object.FindObjectOfType<AppLinks>();
        // Each label press reaches the SDK, whose error or logged event goes to the menu's status
        // and, for app links, to the log view.
        foreach (var label in new[] { "Refresh Access Token", "Log FB App Event", "Get App Link", "Fetch Deferred App Link" }) MenuBase.Press(label);
        EngineHost.Step(0.02f);
        Assert.Equal("Error: No access token to refresh: no user is signed in.", token.Status);
        Assert.Equal("Logged FB.AppEvent", events.Status);
        Assert.Equal("fb_mobile_achievement_unlocked fb_description=Clicked 'Log AppEvent' button", FB.LoggedEvents.Last());
        Assert.Equal("Error: No app link: the app was not opened from a link.", links.Status);
        Assert.Equal(links.Status, LogView.Lines.Last());

        // Only after one frame with IsMobile set does the app link status turn to the
        // deferred-link error.
        Constants.IsMobile = true;
        EngineHost.Step(0.02f);
        Constants.IsMobile = false;
        Assert.Equal("Error: No deferred app link for this install.", links.Status);
    }

    [Fact]
    public void DeviceFlagResetsAndTheSceneComponentsWork()
    {
        DeviceManager.deviceIsIphoneX = true;
        DataMap.CurrentMap = DataMap.GetAt(1);
        DataMap.CurrentMap.CurrentStageIndex = 5;
        Reload();
        Assert.False(DeviceManager.deviceIsIphoneX);

        RunUntil(() => Object.FindObjectsOfType<GenBlock>().Any(b => b.gameObject.activeInHierarchy));
        // Hits every block for 1000 each frame until none is active, so a whole stage runs without
        // a logged error.
        RunUntil(() => { SceneBuilder.HitAll(1000); return !Object.FindObjectsOfType<GenBlock>().Any(b => b.gameObject.activeInHierarchy); });
        Assert.Empty(EngineHost.Errors);
    }
}

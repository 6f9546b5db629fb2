/*
 * Drives the account migration, nickname, profile and ban requests through the networking
 * singleton. It then checks the game fields, UI text and saved values those requests leave behind.
 * Each step issues a request, runs the engine host briefly and asserts, and each test ends by
 * requiring an empty error list. The migration test carries one ID and password through a save,
 * two rejected loads and a good load on a new device, so its steps must stay in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTest : GameTest
{
    static NetworkingManager Net { get { return NetworkingManager.Instance; } }
    static SettingManager Setting { get { return SettingManager.instance; } }

    [Fact]
    public void MigrationShowsThePasswordAndLoadsOnlyWithTheRightOnes()
    {
        Net.MigrationSave();
        EngineHost.Run(0.1f);
        // The member number from the first save is the expected ID in the shown text and the ID
        // used for the later loads.
        int no = Game.MemberNoInDaeriApi;
        // The password text has two lines, "ID: <no>" then "PW: <password>". The password is taken
        // from the second line by cutting off the "PW: " prefix.
        string[] shown = Setting.passwordText.text.Split('\n');
        Assert.Equal("ID: " + no, shown[0]);
        string pw = shown[1].Substring("PW: ".Length);

        NewDevice();
        SceneBuilder.StartGame();
        EngineHost.Step(0.02f);
        // The first rejected load uses ID "0" with the right password and expects alert 424. The
        // second uses the right ID with password "x" and expects alert 425. Each failure must
        // clear both input fields.
        foreach (var (id, wrong, alert) in new[] { ("0", pw, 424), (no.ToString(), "x", 425) })
        {
            Setting.input_load_id.text = id;
            Setting.input_load_pw.text = wrong;
            Net.MigrationLoad();
            EngineHost.Run(0.1f);
            Assert.Equal(LocalizeManager.instance.GetString(alert), Game.alertText.text);
            Assert.Equal("", Setting.input_load_id.text + Setting.input_load_pw.text);
        }

        // The current game object and a probe pref are recorded before the good load. Afterward
        // the game object compares false because it was destroyed, and the probe key shows that
        // PlayerPrefs were wiped.
        var game = Game;
        PlayerPrefs.SetInt("probe", 1);
        Setting.input_load_id.text = no.ToString();
        Setting.input_load_pw.text = pw;
        Net.MigrationLoad();
        EngineHost.Run(0.1f);
        Assert.False(game);
        Assert.False(PlayerPrefs.HasKey("probe"));
        // Saving again must report the same member number, which shows that the load restored the
        // first account.
        Net.MigrationSave();
        EngineHost.Run(0.1f);
        Assert.Equal(no, Game.MemberNoInDaeriApi);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NicknameProfileAndBanCalls()
    {
        Net.StartSaveGood(0, 0, 100);
        var clan = ClanManager.Instance;
        // StartSaveGood granted 100 cash and the nickname change costs 30, leaving 70. The test
        // also expects the clan manager destroyed and the NewMenu scene loaded.
        Net.StartSaveNickName("bob", 30);
        EngineHost.Run(0.1f);
        Assert.Equal(70, Game.Cash);
        Assert.Equal("bob", Game.nickname);
        Assert.False(clan);
        Assert.Equal("NewMenu", EngineHost.CurrentScene);

        Net.MigrationSave();
        EngineHost.Run(0.1f);
        Net.UserGet(Game.MemberNoInDaeriApi);
        EngineHost.Run(0.1f);
        var profile = UserProfile.Instance;
        Assert.True(profile.canvas.enabled);
        Assert.Equal("bob", profile.nicknameText.text);
        Assert.Equal("Lv." + Game.Level, profile.levelText.text);

        // One increment takes the ban code from 0 to 1, and it is saved as the string "1". An
        // immediate ban then saves 300.
        Net.UserBanCodeUp();
        EngineHost.Run(0.1f);
        Assert.Equal(1, Game.ban_code);
        Assert.Equal("1", Saved()["ban_code"]);
        Net.UserImediateBan(300);
        EngineHost.Run(0.1f);
        Assert.Equal("300", Saved()["ban_code"]);

        PageManager.Instance.Select("Ban");
        EngineHost.Run(0.1f);
        // The Ban page's Text must show the member number.
        var ban = Object.FindObjectsOfType<BanDeviceId>()[0];
        Assert.Equal("Member Id : " + Game.MemberNoInDaeriApi, ban.GetComponent<Text>().text);
        Assert.Empty(EngineHost.Errors);
    }
}

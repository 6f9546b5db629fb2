/*
 * Tests clan calls against the fake server: founding, settings and purchases, chat, invitation,
 * joining and firing with a second account, leaving, the clan list, raids and the rank page.
 * Found, which AnswerTest also uses, grants 1000 gems and founds a clan with a random name for
 * 100, so callers start from 900 gems. Switching Game.Token between two accounts lets one test act
 * as both owner and member. Pointing Const.URL_BASE at port 1 makes requests fail, and the URL is
 * set back to the test server before the test goes on.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ClanTest : GameTest
{
    static NetworkingManager Net { get { return NetworkingManager.Instance; } }
    static ClanManager Clan { get { return ClanManager.Instance; } }

    internal static string Found()
    {
        // An eight-character random suffix keeps clan names apart on the shared server.
        string name = "C" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Net.StartSaveGood(0, 0, 1000);
        Net.ClanFound(name, "hi", 1, 0, 100);
        EngineHost.Run(0.2f);
        return name;
    }

    [Fact]
    public void FoundingAClanWithTooFewGemsIsRefused()
    {
        // With no grant the player has 0 gems, so founding fails and cash stays 0.
        Net.ClanFound("Poor", "hi", 1, 0, 100);
        EngineHost.Run(0.2f);
        Assert.Equal(("Not enough gems.", 0), (Game.alertText.text, Game.Cash));
        Found();
        Assert.Equal(900, Game.Cash);
    }

    [Fact]
    public void ClanCallsReachTheirCallbacksAndReloadTheClan()
    {
        string name = Found();
        Assert.False(Clan.foundCanvas.enabled);
        Assert.Equal(name, Clan.nameText.text);
        Assert.True(ClanManager.clanId > 0);
        Assert.Equal(0, ClanManager.clanPosition);
        Assert.Equal(900, Game.Cash);
        int clanId = ClanManager.clanId;

        // Together these calls take cash from 900 to 750. They close the settings canvas and set
        // the message to "rules". They also raise the coin and exp bonuses to 1.1, checked to
        // three decimal places.
        Net.ClanSetting("rules", 50, false);
        Net.ClanDonate(50);
        Net.ClanMarkChange(50);
        Net.ClanBuyRune(50);
        Net.ClanExpand();
        Net.ClanChatSubmit("hello", 12f);
        EngineHost.Run(0.5f);
        Assert.False(Clan.settingCanvas.enabled);
        Assert.Equal("rules", Clan.messageText.text);
        Assert.Equal(750, Game.Cash);
        Assert.Equal(1.1f, ClanManager.coinPlus, 3);
        Assert.Equal(1.1f, ClanManager.expPlus, 3);
        Assert.Equal("1/25", Clan.memberCountText.text);
        Assert.Equal(": hello\n", Clan.chatText.text);
        Assert.True(Clan.prevChatId > 0);

        // A level 1 player joins the level 50 clan by invitation, then is fired.
        string owner = Game.Token, other = Guid.NewGuid().ToString();
        // MigrationSave under a fresh token registers a second member and gives its number.
        Game.Token = other;
        Net.MigrationSave();
        EngineHost.Run(0.1f);
        int otherNo = Game.MemberNoInDaeriApi;
        Game.Token = owner;
        Net.CheckInvite(otherNo);
        EngineHost.Run(0.1f);
        Assert.Equal("Invited member " + otherNo, Clan.inviteText.text);
        Game.Token = other;
        // Joining by invitation places the second account at position 1 and makes the count 2/25.
        // Firing it brings the count back to 1/25.
        Net.ClanJoin(clanId, true);
        EngineHost.Run(0.2f);
        Assert.Equal(LocalizeManager.instance.GetString(431), Game.alertText.text);
        Assert.Equal(clanId, ClanManager.clanId);
        Assert.Equal(1, ClanManager.clanPosition);
        Assert.Equal("2/25", Clan.memberCountText.text);
        Game.Token = owner;
        Net.ClanFire(otherNo);
        EngineHost.Run(0.2f);
        Assert.Equal(LocalizeManager.instance.GetString(430), Game.alertText.text);
        Assert.Equal("1/25", Clan.memberCountText.text);

        // After leaving, both the clan id and the position are -1, and loading the clan shows the
        // no-clan panel.
        Net.ClanExit();
        EngineHost.Run(0.1f);
        Assert.Equal(-1, ClanManager.clanId);
        Assert.Equal(-1, ClanManager.clanPosition);
        Net.LoadClan();
        EngineHost.Run(0.1f);
        Assert.Equal("You have no clan.", Game.alertText.text);
        Assert.True(Clan.noClanPanel.activeSelf);
        Assert.False(Clan.clanPanel.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FindClanAndTheRankPageListTheClansAndARaidAddsItsDamage()
    {
        string name = Found();
        Net.FindClan();
        EngineHost.Run(0.1f);
        Assert.Contains(name, Rows(Clan.findContent).Select(r => r.nameText.text));
        // A private clan is not listed, and a failed list request lets the next one go on.
        Net.ClanSetting("", 1, true);
        EngineHost.Run(0.1f);
        // The list request sent to port 1 fails, and the next list request must still run. The
        // logged errors are cleared so the final empty-error check covers only later calls.
        Const.URL_BASE = "http://localhost:1/";
        Net.FindClan();
        EngineHost.Run(0.1f);
        Const.URL_BASE = server.Url;
        EngineHost.Errors.Clear();
        Net.FindClan();
        EngineHost.Run(0.1f);
        Assert.DoesNotContain(name, Rows(Clan.findContent).Select(r => r.nameText.text));

        // Raid damage adds up across hits: 1000 + 500 = 1500 is sent as the raid result.
        Net.ClanRaidStart();
        RunUntil(() => EngineHost.CurrentScene == "ClanAttack", 1f);
        var boss = UnityEngine.Object.FindObjectsOfType<Damaged_ClanBoss>().Single();
        SceneBuilder.HitAll(1000);
        SceneBuilder.HitAll(500);
        Assert.Equal(1500f, boss.clanBlock.totalDamage);
        Net.ClanRaidEnd(boss.clanBlock.totalDamage);
        EngineHost.Run(0.1f);

        UnityEngine.SceneManagement.SceneManager.LoadScene("NewMenu");
        // With the URL broken, the rank page shows no rows and hides its loading text. After the
        // URL is restored, the founded clan is the first row and the ranks read 1, 2, 3 and so on.
        Const.URL_BASE = "http://localhost:1/";
        PageManager.Instance.Select("RankClan");
        EngineHost.Run(0.1f);
        var rank = UnityEngine.Object.FindObjectsOfType<RankClanManager>().Single();
        Assert.Equal((0, false), (rank.content.childCount, rank.loadingTextObj.activeSelf));
        Const.URL_BASE = server.Url;
        PageManager.Instance.Select("RankClan");
        EngineHost.Run(0.1f);
        var rows = Rows(rank.content);
        Assert.Equal(name, rows[0].nameText.text);
        Assert.Equal(Enumerable.Range(1, rows.Length).Select(i => i.ToString()), rows.Select(r => r.rankText.text));
        Assert.False(rank.loadingTextObj.activeSelf);
        Assert.Empty(EngineHost.Errors);
    }

    static ClanList[] Rows(Transform content)
    {
        // Collects the ClanList on each child of a list content transform, in child order.
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<ClanList>()).ToArray();
    }
}

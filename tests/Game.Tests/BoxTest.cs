/*
 * Covers reward boxes: the box tables, five slots of obtained boxes with timers and gem costs, the
 * slot views, the info panel, and opening by gems, video or a finished timer. Slots loads four
 * boxes from a save string and gives each an hour left, and Gems grants 100 gems and waits for
 * them. Together these give most tests a known starting state. Opening runs from a slot view click
 * through the info panel to an open button. The tests wait for the result canvas before checking
 * rewards, the saved OBTAIN_BOX string and the emptied slot. DataChallenge.BestLevel changes box
 * prices, so tests that raise it set it back to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class BoxTest : GameTest
{
    static BoxInfo Info { get { return UnityEngine.Object.FindObjectsOfType<BoxInfo>()[0]; } }
    static ObtainBox View(int order) { return UnityEngine.Object.FindObjectsOfType<ObtainBox>().First(v => v.transform.GetSiblingIndex() == order); }

    // Slots 0 to 3: a golden (mask) box, a rune box, a pet box and a wooden box, each an hour from opening.
    static void Slots()
    {
        // Each line of the save string is one slot, and the final "-1,-1" line leaves the fifth
        // slot empty.
        DataObtainBox.LoadMember("3,0\n2,0\n1,0\n0,0\n-1,-1\n");
        for (int i = 0; i < 4; i++) DataObtainBox.SetBoxRemainSecond(i, 3600);
    }

    static void Gems()
    {
        NetworkingManager.Instance.StartSaveGood(0, 0, 100);
        RunUntil(() => Game.Cash == 100);
    }

    [Fact]
    public void TablesAreReadAtStart()
    {
        DataBox wood = DataBox.GetAt(0);
        Assert.Equal(3 * 750, DataBox.GetAt(2).rewardCoin(1));
        DataChallenge.BestLevel = 50;
        // The wooden box price goes from 100 at best level 0 to 200 at best level 50.
        Assert.Equal(200, wood.price);
        DataChallenge.BestLevel = 0;
        Assert.Equal(100, wood.price);
        Assert.Equal("B ~ S", wood.gradeRangeStr);
        Assert.Equal("B", DataBox.GetAt(1).gradeRangeStr);
        // Grade indices 0 to 4 read B, A, S, S+ and Z.
        Assert.Equal(new[] { "B", "A", "S", "S+", "Z" }, Enumerable.Range(0, 5).Select(DataBox.GradeText));
    }

    [Fact]
    public void SlotsFillTimeOutEmptyAndRoundTrip()
    {
        // Add fills the lowest free slot. The first box starts OPENING with its remaining time
        // equal to its full need time. Orders 1 to 4 follow, and a sixth Add returns null because
        // all five slots are taken.
        DataObtainBox first = DataObtainBox.Add(2);
        Assert.Equal(0, first.order);
        Assert.Equal(BoxState.OPENING, first.State);
        Assert.Equal(first.needTime, first.RemainTime);
        for (int i = 1; i < 5; i++) Assert.Equal(i, DataObtainBox.Add(2).order);
        Assert.Null(DataObtainBox.Add(2));

        // With 2 seconds left and 2 seconds run, the box turns OPENED and needs 0 gems to open.
        DataObtainBox.SetBoxRemainSecond(0, 2);
        EngineHost.Run(2f);
        Assert.Equal(BoxState.OPENED, first.State);
        Assert.Equal(0, first.OpenNeedCash);
        // Removing slot 3 empties it, and the next Add reuses order 3. Reloading the earlier save
        // string must reproduce that string exactly.
        string saved = DataObtainBox.SaveData;
        DataObtainBox.GetAt(3).Remove();
        Assert.Equal(BoxState.EMPTY, DataObtainBox.GetAt(3).State);
        Assert.Equal(3, DataObtainBox.Add(1).order);
        DataObtainBox.LoadMember(saved);
        Assert.Equal(saved, DataObtainBox.SaveData);
        string info = DataObtainBox.InfoByLevel(0, 2);
        Assert.StartsWith("[ Challenge Lv.2 ]", info);
        Assert.EndsWith("Mask grade: B ~ S</color>", info);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AddPicksBoxesByRateThresholds()
    {
        var count = new int[DataBox.Count];
        // Each of the 2000 draws is removed at once, so a slot is always free. The counts must
        // fall from box 0 to box 3, with box 3 still drawn at least once.
        for (int i = 0; i < 2000; i++)
        {
            DataObtainBox box = DataObtainBox.Add(0);
            count[box.index]++;
            box.Remove();
        }
        Assert.True(count[0] > count[1] && count[1] > count[2] && count[2] > count[3] && count[3] > 0, string.Join(",", count));
    }

    [Fact]
    public void OpeningCostsAGemPerStartedTenMinutes()
    {
        Slots();
        // 601 seconds begins a second ten-minute block, so opening costs 2 gems. A remainder of
        // -1200 costs 0.
        DataObtainBox.SetBoxRemainSecond(0, 601);
        Assert.Equal(2, DataObtainBox.GetAt(0).OpenNeedCash);
        DataObtainBox.SetBoxRemainSecond(1, -1200);
        Assert.Equal(0, DataObtainBox.GetAt(1).OpenNeedCash);
        DataChallenge.BestLevel = 50;
        // At best level 50, slot 3's golden box costs 1000 to buy with cash and 0 when free, and a
        // box added by cash needs 0 gems to open.
        Assert.Equal(1000, DataObtainBox.AddByCash(3).PriceForCash);
        Assert.Equal(0, DataObtainBox.AddByFree(3).PriceForCash);
        Assert.Equal(0, DataObtainBox.AddByCash(3).OpenNeedCash);
        DataChallenge.BestLevel = 0;
    }

    [Fact]
    public void SlotViewsShowCountdownAndSwapPanels()
    {
        Slots();
        // Slot 1 gets 2 seconds while slot 0 keeps its hour. After 1 second, slot 0's view shows
        // its opening panel with the countdown text, "6" and the golden box sprite, while the
        // empty fifth view shows its first child.
        DataObtainBox.SetBoxRemainSecond(1, 2);
        EngineHost.Run(1f);
        Transform opening = View(0).transform.GetChild(1);
        Assert.True(opening.gameObject.activeSelf);
        Assert.False(View(0).transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(ObtainBox.timeToString(DataObtainBox.GetAt(0).RemainTime), opening.GetChild(2).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("6", opening.GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Same(DataBox.GetAt(3).sprite, opening.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite);
        Assert.True(View(4).transform.GetChild(0).gameObject.activeSelf);
        // Two more seconds pass slot 1's end, so its view switches from the second child to the
        // third.
        EngineHost.Run(2f);
        Assert.True(View(1).transform.GetChild(2).gameObject.activeSelf);
        Assert.False(View(1).transform.GetChild(1).gameObject.activeSelf);
        // timeToString gives hours and minutes from an hour up, minutes and seconds below that,
        // and "0s" for negative input. For example, 3659 gives "1h 0m" and 125 gives "2m 5s".
        Assert.Equal("1h 0m", ObtainBox.timeToString(3600 + 59));
        Assert.Equal("2m 5s", ObtainBox.timeToString(125));
        Assert.Equal("0s", ObtainBox.timeToString(-5));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BoxInfoShowsAnOwnedBoxAndAShopBox()
    {
        Slots();
        // Slot 0's golden box still has time left, so the panel shows the gem open button and the
        // shared buttons but not the plain open button.
        View(0).OnClick();
        BoxInfo info = Info;
        Assert.True(info.boxInfoCanvas.enabled);
        Assert.Same(DataBox.GetAt(3).sprite, info.infoIcon.sprite);
        Assert.Equal("2,500", info.infoCoinValue.text);
        Assert.Equal("+1 Lv", info.infoExpValue.text);
        Assert.Equal("Mask A ~ Z", info.infoTitle.text);
        Assert.Equal("Challenge Lv.0", info.infoChallengeValue.text);
        Assert.StartsWith("Damage", info.infoAddValue[0].text);
        Assert.StartsWith("Move Speed", info.infoAddValue[1].text);
        Assert.True(info.btnOpenDia.activeSelf && !info.btnOpen.activeSelf && info.btnsForOther.activeSelf);
        info.Quit();

        View(2).OnClick();
        Assert.Same(info.spriteForPet, info.infoIcon.sprite);
        info.Quit();
        // With slot 3's wooden box at 0 seconds, the plain open button replaces the gem one. Its
        // exp value shows as the percentage of 0.5 in "P2" format.
        DataObtainBox.SetBoxRemainSecond(3, 0);
        View(3).OnClick();
        Assert.Equal(0.5f.ToString("P2"), info.infoExpValue.text);
        Assert.True(info.btnOpen.activeSelf && !info.btnOpenDia.activeSelf);
        info.Quit();

        DataChallenge.BestLevel = 10;
        // At best level 10 the wooden box's shop price reads 120, and the shop buttons replace the
        // owned-box buttons.
        info.SetForShop(DataBox.GetAt(0));
        Assert.Equal("120", info.BtnInfoBuyText.text);
        Assert.True(info.btnsForShop.activeSelf && !info.btnsForOther.activeSelf);
        DataChallenge.BestLevel = 0;
    }

    [Fact]
    public void OpeningByGemsGrantsTheRewardAndSaves()
    {
        Slots();
        Gems();
        DataObtainBox box = DataObtainBox.GetAt(0);
        long coin = box.RewardCoin, exp = box.RewardExp;
        // Expected cash is the 100 granted gems, minus the open cost, plus the box's cash reward.
        int cash = 100 - box.OpenNeedCash + box.RewardCash, token = box.RewardToken;
        View(0).OnClick();
        Info.OnClickOpenByDia();
        RunUntil(() => ObtainMaskManager.Instance.resultCanvas.enabled);
        Assert.Equal(1, DataObtainMask.Count);
        Assert.Equal(new object[] { coin, cash, token, exp }, new object[] { Game.Coin, Game.Cash, Game.TrollToken, Game.Exp });
        Assert.True(DataObtainBox.GetAt(0).isEmpty);
        // The saved OBTAIN_BOX value must equal the current slot data, which shows the open was
        // saved.
        Assert.Equal(DataObtainBox.SaveData, Saved()["OBTAIN_BOX"]);
        Assert.Equal(DataObtainMask.GetAt(0).Data.name, ObtainMaskManager.Instance.resultText.text.Split(' ')[0]);
        Assert.False(Info.boxInfoCanvas.enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OpeningByVideoIsFree()
    {
        Slots();
        // Opening by video plays a "rewardedVideo" ad and adds one rune and the rune box's cash
        // reward, with no gems granted beforehand.
        int runes = RuneManager.dataObtainRuneList.Count;
        View(1).OnClick();
        Info.OnClickOpenByVideo();
        RunUntil(() => ObtainMaskManager.Instance.resultCanvas.enabled);
        Assert.Equal("rewardedVideo", Advertisement.Shown.Last());
        Assert.Equal(runes + 1, RuneManager.dataObtainRuneList.Count);
        Assert.Equal(DataBox.GetAt(2).rewardCash, Game.Cash);
        Assert.True(DataObtainBox.GetAt(1).isEmpty);
    }

    [Fact]
    public void OpeningAnOpenedBoxAndStartingATimerSave()
    {
        Slots();
        DataObtainBox.SetBoxRemainSecond(2, 0);
        View(2).OnClick();
        Info.OnClickOpen();
        RunUntil(() => ObtainMaskManager.Instance.resultCanvas.enabled);
        Assert.Equal(1, DataObtainPet.Count);
        Assert.Equal(DataBox.GetAt(1).rewardCash, Game.Cash);

        // Starting a timer on slot 0 must save boxIndex "0" together with the slot data.
        DataObtainBox.GetAt(0).OpenStart(View(0));
        RunUntil(() => Saved().ContainsKey("boxIndex") && Saved()["boxIndex"] == "0");
        Assert.Equal(DataObtainBox.SaveData, Saved()["OBTAIN_BOX"]);
    }

    [Fact]
    public void OpeningIsRefusedWithoutGemsOrMaskRoom()
    {
        Slots();
        // With 0 gems, the gem open plays the cancel sound, alerts and closes the panel. With mask
        // storage full, it alerts but keeps the panel open, and the box stays OPENING with no mask
        // added.
        View(0).OnClick();
        Info.OnClickOpenByDia();
        Assert.Equal(1, Game.audioCancel.playCount);
        Assert.Equal("Not enough gems.", Game.alertText.text);
        Assert.False(Info.boxInfoCanvas.enabled);

        for (int i = 0; i < DataObtainMask.MaxCount; i++) DataObtainMask.Add(0, 0);
        View(0).OnClick();
        Info.OnClickOpenByDia();
        Assert.Equal("Your mask storage is full.", Game.alertText.text);
        Assert.True(Info.boxInfoCanvas.enabled);
        EngineHost.Run(1f);
        Assert.Equal(BoxState.OPENING, DataObtainBox.GetAt(0).State);
        Assert.Equal(DataObtainMask.MaxCount, DataObtainMask.Count);
    }
}

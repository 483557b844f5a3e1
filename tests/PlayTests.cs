/*
 * Drives the slot game's play scene end to end through the GameTest helpers. Each test boots with
 * a credit balance, scripts input through Do, and advances simulated time with Engine.Step or
 * Engine.Run. It then checks labels, saved values, log lines and slot state. After Force(slot, n)
 * the tests expect a fixed outcome: 0 gives Cherry lines, 4 gives Dragon lines and 5 gives
 * scatters. Handlers on static Slot events are removed in finally blocks because a static event
 * outlives the test that added it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The slot play jobs, from the example's start.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void Start_LoadsPlayWithSavedCreditsAndTitles()
    {
        Start(1000);

        string screen = Host.Screen();
        // The credits label shows the balance with a thousands separator, so 1000 reads as
        // "1,000".
        Assert.Contains("play_001/UIEventHUD/Label(Credits) [1,000]", screen);
        Assert.Contains("Label(CreditsTitle) [CREDITS]", screen);
        Assert.Contains("Label(BetTitle) [TOTAL BET]", screen);
        Assert.Contains("Label(WinTitle) [WIN]", screen);
        Assert.Contains("Label(Spin) [SPIN]", screen);
        Assert.Equal(5, Machine.reels.Count);
        // Boot: the tables loaded, play_001 came through the scene master and an interstitial showed.
        Assert.Equal(iDownloadMaster.PreDownloadXMLState.COMPLETE, iDownloadMaster.preDownloadXMLAll);
        Assert.NotNull(iSceneMaster.Instance.GetScene("play_001"));
        Assert.Contains("[Ads] ShowInterstitial", Log);
        Assert.DoesNotContain(Log, l => l.Contains("Exception"));
    }

    [Fact]
    public void FirstRun_WritesTheInstallDefaults()
    {
        // This boot passes no credit amount, so the saved total_credits and level checked below
        // can only come from the install defaults.
        Host.Boot(SaveDir, 1);

        Assert.Equal(GlobalUserDefine.InstallBonus, Saved("total_credits"));
        Assert.Equal(GlobalUserDefine.InstallLevel, Saved("level"));
    }

    [Fact]
    public void Spin_ChargesTheBetLandsReelByReelAndPaysTheLines()
    {
        Start(1000);
        Slot slot = Machine;
        // Outcome 0 lands Cherry on all five lines; the payout below is traced from it.
        Force(slot, 0);
        var landed = new List<int>();
        System.Action<int, float> onLand = (reel, delay) => landed.Add(reel);
        Slot.OnReelLand += onLand;
        try
        {
            Do("click Button(Spin)");
            // The default total bet is 10 (2 a line over 5 lines), so 1000 drops to 990 as soon as
            // the spin starts.
            Assert.Equal(990, slot.refs.credits.totalCredits());
            Assert.Equal(SlotState.spinning, slot.state);

            // Each landed symbol plays its snap effect (a punch of its scale).
            float punch = 0f;
            while (landed.Count < 2) Engine.Step();
            // Reel 1 has landed by now, so six more frames are sampled for the largest scale on
            // its row-2 symbol. The snap punch is visible only as a brief peak.
            for (int i = 0; i < 6; i++) { Engine.Step(); punch = System.Math.Max(punch, slot.reels[0].symbols[2].transform.localScale.x); }
            // OnReelLand numbers reels from 1 while slot.reels is indexed from 0, so reel 1 here
            // is slot.reels[0].
            Assert.Equal(new[] { 1, 2 }, landed);
            Assert.True(punch > 1.05f);
            Engine.Run(1f);
        }
        finally { Slot.OnReelLand -= onLand; }

        // Five Cherry lines at 25 a line, bet 2 a line.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, landed);
        Assert.Equal(5, slot.refs.compute.lineResultData.Count);
        Assert.All(slot.refs.compute.lineResultData, w => Assert.Equal(5, w.matches));
        // 5 lines × 25 × bet 2 = 250, and 990 + 250 = 1240.
        Assert.Equal(1240, slot.refs.credits.totalCredits());
        Assert.Equal("1,240", Text("Label(Credits)"));
        Assert.Equal("1240", Saved("total_credits"));
        // Skip(1).Take(3) keeps the three visible rows of each reel.
        Assert.All(slot.reels, r => Assert.All(r.symbols.Skip(1).Take(3), s => Assert.Equal("Cherry", s.name)));
    }

    [Fact]
    public void Spin_PressedWhileSpinning_SnapsTheReelsStillTurning()
    {
        Start(1000);
        Do("click Button(Spin)");
        bool snapped = false;
        System.Action onSnap = () => snapped = true;
        Slot.OnSpinSnap += onSnap;
        // A press, not a click, while the reels still turn is what raises OnSpinSnap.
        try { Do("press Button(Spin)"); }
        finally { Slot.OnSpinSnap -= onSnap; }

        Assert.True(snapped);
        Assert.NotEqual(SlotState.spinning, Machine.state);
        // Every reel must hold a symbol in each slot after the snap, and the count of such reels
        // is expected to be all five.
        Assert.Equal(5, Machine.reels.Count(r => r.symbols.All(s => s != null)));
    }

    [Fact]
    public void Spin_WithTooFewCredits_WarnsAndChangesNothing()
    {
        Start(5);
        Do("click Button(Spin)");
        Engine.Run(3f);

        // The slot flow writes this log line when the balance is below the bet.
        Assert.Contains("[SLOT FLOW (01)]: 돈이부족합니다", Log);
        Assert.Equal(5, Machine.refs.credits.totalCredits());
        Assert.Equal(SlotState.ready, Machine.state);
        // No spin analytics event is sent, so the refused spin is not counted as a spin.
        Assert.DoesNotContain("[Analytics] event Event/EventType.Spin", Log);
    }

    [Fact]
    public void AutoSpin_IsHeldOnAndSpinsUntilTheCreditsFallShort()
    {
        Start(30);
        Slot slot = Machine;
        Force(slot, 0);
        // Every pay is zeroed so no win refills the balance and each spin lowers it by exactly 10.
        foreach (SlotSymbolSet set in slot.symbolSets) set.pays.pays = set.pays.pays.Select(p => 0).ToList();

        // A tap spins once.
        Do("click Button(Spin)");
        Engine.Run(6f);
        Assert.Equal(20, slot.refs.credits.totalCredits());
        Assert.Equal("SPIN", Text("Label(Spin)"));

        // Holding the button for a second, rather than tapping it, switches the label to AUTO and
        // turns auto-spin on.
        Do("press Button(Spin)", "wait 1", "release Button(Spin)");
        Assert.Equal("AUTO", Text("Label(Spin)"));
        Engine.Run(20f);

        // One tap plus two auto spins make 3: 30 → 20 → 10 → 0, and the fourth spin is refused
        // with the low-credit log line.
        Assert.Equal(3, Log.Count(l => l == "[Analytics] event Event/EventType.Spin"));
        Assert.Equal(0, slot.refs.credits.totalCredits());
        Assert.Contains("[SLOT FLOW (01)]: 돈이부족합니다", Log);
    }

    [Fact]
    public void Bet_ButtonsMoveTheBetAndTheLabelFollowsAtOnce()
    {
        Start(1000);
        Assert.Equal("10", Text("Label(Bet)"));

        Do("click Button(TotalBetUp)");
        // Index 1 shows 10; one step up shows 25, and two steps down from there reach index 0,
        // which shows 5.
        Assert.Equal("25", Text("Label(Bet)"));
        Do("click Button(TotalBetDown)", "click Button(TotalBetDown)");
        Assert.Equal("5", Text("Label(Bet)"));
        Assert.Equal(5, Machine.refs.credits.totalBet());
    }

    [Fact]
    public void Bet_StaysWithinItsBounds()
    {
        Start(1000);
        Do(Enumerable.Repeat("click Button(TotalBetUp)", 6).ToArray());
        // Six clicks would pass the top, but the index stops at 4, where the bet label is 100.
        Assert.Equal(4, Machine.refs.credits.betPerLineIndex);
        Assert.Equal("100", Text("Label(Bet)"));

        Do(Enumerable.Repeat("click Button(TotalBetDown)", 6).ToArray());
        Assert.Equal(0, Machine.refs.credits.betPerLineIndex);
        Assert.Equal("5", Text("Label(Bet)"));
    }

    [Fact]
    public void Bet_ButtonsDoNothingOutsideNormalMode()
    {
        Start(1000);
        // The mode is set directly, so the bet buttons are tested outside Normal mode without a
        // scatter spin.
        GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.FreeSpin;

        Do("click Button(TotalBetUp)", "click Button(TotalBetDown)", "click Button(TotalBetDown)");

        // The index stays at its starting 1, so neither button moved it.
        Assert.Equal(1, Machine.refs.credits.betPerLineIndex);
        Assert.Equal("10", Text("Label(Bet)"));
    }

    [Fact]
    public void LoadMachine_KeepsTheSavedBetIndexWithinBounds()
    {
        Start(1000);
        Slot slot = Machine;

        SaveUserTable.GetData().BetPerLineIndex = 9;
        SaveUserTable.LoadMachine(slot);
        // Out-of-range saved indexes are clamped to betPerLineMax and betPerLineMin, not rejected.
        // The top index gives a total bet of 100.
        Assert.Equal(slot.betPerLineMax, slot.refs.credits.betPerLineIndex);
        Assert.Equal(100, SaveUserTable.TotalBet());

        SaveUserTable.GetData().BetPerLineIndex = -3;
        SaveUserTable.LoadMachine(slot);
        Assert.Equal(slot.betPerLineMin, slot.refs.credits.betPerLineIndex);
    }

    [Fact]
    public void WinDisplay_ShowsLinesFiveOfAKindMegaWinAndTheWin()
    {
        Start(1000);
        Force(Machine, 4);
        Do("click Button(Spin)");
        // Each Engine.Run below waits for the next stage of the win display: lines, five of a
        // kind, mega win, counted number, then clearing.
        Engine.Run(2.3f);

        // Dragon on five lines: 300 x 5 lines x bet 2 = 3000, 300 times the total bet.
        Assert.Equal(SlotState.playingwins, Machine.state);
        Assert.Equal("3,000", Text("Label(Win)"));
        Assert.Equal(5, Enumerable.Range(1, 5).Count(n => Find("Line" + n) != null));
        Engine.Run(1f);
        Assert.NotNull(Find("Text(FiveOfKind)"));
        Engine.Run(4f);
        Assert.NotNull(Find("Text(MegaWin)"));
        Engine.Run(4.5f);
        // The counted mega-win number is unformatted ("3000"), unlike the Win label ("3,000").
        Assert.Equal("3000", Find("EventMegaNumberCtrl").GetComponent<EventMegaNumberCtrl>().labelNumber.text);
        Engine.Run(2f);
        Assert.Null(Find("Line1"));
        Assert.Contains("[Analytics] event Event/EventType.FiveOfKind", Log);
        Assert.Contains("[Analytics] event Event/EventType.MegaWin", Log);
    }

    [Fact]
    public void FreeSpins_ThreeScattersStartFreeSpinsThenNormalReturns()
    {
        Start(1000);
        Slot slot = Machine;
        // ToList copies the frequencies, so the snapshot keeps the normal values even if the list
        // is changed during free spins.
        List<int> normal = slot.symbolFrequencies.ToList();
        Force(slot, 5);
        var hits = new List<int>();
        System.Action<SlotScatterHitData> onHit = h => hits.Add(h.hits);
        Slot.OnScatterSymbolHit += onHit;
        try
        {
            Do("click Button(Spin)");
            Engine.Run(2.5f);
        }
        finally { Slot.OnScatterSymbolHit -= onHit; }

        // The hit count is cumulative per landed reel: three scatters on each of five reels gives
        // 3, 6, 9, 12, 15.
        Assert.Equal(new[] { 3, 6, 9, 12, 15 }, hits);
        Assert.Equal(GlobalUserDefine.GameMode.FreeSpin_Ready, GlobalUserDefine.s_GameMode);
        int credits = slot.refs.credits.totalCredits();

        Engine.Run(2.2f);
        Assert.Equal(GlobalUserDefine.GameMode.FreeSpin, GlobalUserDefine.s_GameMode);
        Assert.Equal(SlotState.spinning, slot.state);
        // During free spins the spin label shows a number ("1") instead of SPIN.
        Assert.Equal("1", Text("Label(Spin)"));
        Engine.Run(2.3f);
        Assert.All(slot.reels, r => Assert.All(r.symbols, s => Assert.StartsWith("Free_", s.name)));
        // Free spins do not charge the bet, so credits can only stay level or grow.
        Assert.True(slot.refs.credits.totalCredits() >= credits);

        Engine.Run(30f);
        // After the free spins end, the normal symbol frequencies are restored.
        Assert.Equal(normal, slot.symbolFrequencies);
        Assert.Equal(GlobalUserDefine.GameMode.Normal, GlobalUserDefine.s_GameMode);
        Assert.Contains(Log, l => l.StartsWith("[LOG] FreeSpin_End"));
    }

    [Fact]
    public void Squirrel_AppearsAndItsAdGrantsDoubleExperience()
    {
        Start(1000);
        float started = Time.time;
        while (Find("squirrelPrefab(Clone)") == null && Time.time < started + 181f) Engine.Run(0.5f);
        // Time is stepped in 0.5 s chunks up to 181 s; the squirrel must appear no sooner than 58
        // s.
        Assert.InRange(Time.time - started, 58f, 181f);

        Do("click squirrelPrefab(Clone)");
        Assert.Equal("Watch an ad for double experience?", Text("Label(Message)"));
        Assert.Equal("WATCH", Text("Button(OK)"));

        Do("click Button(OK)");
        // Accepting the ad sets the double-experience counter to its maximum.
        Assert.Equal(GlobalUserDefine.s_MaxDoubleExp, GlobalUserDefine.s_DoubleExp);
        Assert.NotNull(Find("DoubleExp"));
        Assert.Contains("[Ads] Unity Ads show", Log);
    }

    [Fact]
    public void Escape_AsksToExitAndClosesAnOpenBox()
    {
        Start(1000);
        Do("key Escape");
        Assert.Equal("Exit Game?", Text("Label(Message)"));
        Do("key Escape");
        // A second Escape closes the open exit box instead of quitting.
        Assert.Null(Find("MessageBox"));

        Do("key Escape", "click Button(OK)");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Machine_IsSavedOnPauseAndWhenLeavingTheLevel()
    {
        Start(1000);
        // The value is changed in memory only, so the saved 777 proves the pause wrote it.
        Machine.refs.credits.norrivel_credits = 777;
        Do("pause");
        Assert.Equal("777", Saved("total_credits"));

        Machine.refs.credits.norrivel_credits = 555;
        Go("end_001");
        // Leaving the level removes the slot machine object, and the 555 below proves it was saved
        // on the way out.
        Assert.Null(GameObject.FindGameObjectWithTag("SlotMachine"));
        Assert.Equal("555", Saved("total_credits"));
    }

    [Fact]
    public void UguiLevel_SpinsTheResourceMachineFromItsButton()
    {
        Start(1000);
        Go("ugui_001");

        Slot slot = Find("5ReelSlot2D(Clone)").GetComponent<Slot>();
        // The resource machine's SlotSimpleGUI is disabled, so the spin must come from the level's
        // own Spin button.
        Assert.False(slot.GetComponent<SlotSimpleGUI>().enabled);
        Do("button Spin");
        Assert.Equal(SlotState.spinning, slot.state);
        Assert.Contains("Spinning", Log);
    }
}

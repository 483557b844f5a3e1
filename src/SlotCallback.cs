/*
 * Drives the slot machine's spin cycle from the Slot component's static events, which it
 * subscribes to while enabled. Start finds the machine by its SlotMachine tag and snapshots its
 * symbol weights. Each reel landing starts a delayed coroutine that plays snap effects; on the
 * last reel it saves, shows the win lines and win events, and moves the game mode along. The mode
 * lives in GlobalUserDefine's statics, which are shared with the scatter handler that arms free
 * spins and with ClickSpinButton, which starts every follow-up spin. The machine is also saved
 * when this object is destroyed or the app is paused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SlotCallback : iGoSingleTone<SlotCallback>
{
    /// <summary>
    /// Symbol weights as they were in Start, one per symbol slot, used to restore the normal
    /// weights when free spins run out. Slots with no prefab hold 0 and are skipped on restore.
    /// </summary>
    protected List<int> SavedSymbolFrequencies;
    protected SlotState CurrentSlotState;
    protected GameObject[] SlotMachine;
    protected Slot slot;
    /// <summary>
    /// Symbols that WinDisplayedLoop moved to the TransparentFX layer; WinDisplayedStop puts them
    /// back on Default and clears the list.
    /// </summary>
    protected List<GameObject> win_symbols;

    /// <summary>
    /// The same handlers are removed in OnDisable, so a disabled callback gets no Slot events and
    /// re-enabling does not subscribe twice.
    /// </summary>
    private void OnEnable()
    {
        Slot.OnSpinInsufficentCredits += OnSpinInsufficentCredits;
        Slot.OnSpinSnap += OnSpinSnap;
        Slot.OnReelLand += OnReelLand;
        Slot.OnScatterSymbolHit += OnScatterSymbolHit;
        Slot.OnAnticipationScatterBegin += OnAnticipationScatterBegin;
        Slot.OnSpinBegin += OnSpinBegin;
    }

    private void OnDisable()
    {
        Slot.OnSpinInsufficentCredits -= OnSpinInsufficentCredits;
        Slot.OnSpinSnap -= OnSpinSnap;
        Slot.OnReelLand -= OnReelLand;
        Slot.OnScatterSymbolHit -= OnScatterSymbolHit;
        Slot.OnAnticipationScatterBegin -= OnAnticipationScatterBegin;
        Slot.OnSpinBegin -= OnSpinBegin;
    }

    /// <summary>
    /// Saves when the callback is destroyed (a level change, quitting).
    /// </summary>
    void OnDestroy()
    {
        Debug.LogError("종료시 파일 세이브 (OnDestory)");
        SaveSlotMachine();
    }

    /// <summary>
    /// Unity passes true when the app goes to the background, and only then does the save run;
    /// resuming passes false and saves nothing.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Debug.LogError("종료시 파일 세이브 (OnApplicationPause)");
            SaveSlotMachine();
        }
    }

    // Use this for initialization.
    void Start()
    {
        GlobalUserDefine.Reset();

        // Without a tagged SlotMachine, Start stops here and leaves slot null, which GetSlotState,
        // SaveSlotMachine and ClickSpinButton check for.
        GameObject goSlot = GameObject.FindGameObjectWithTag("SlotMachine");
        if (goSlot == null)
        {
            Debug.LogError("Not Find WithTab SlotMachine");
            return;
        }
        slot = goSlot.GetComponent<Slot>();
        if (slot == null)
        {
            Debug.LogError("Not Define Slot Machine");
            Debug.Break();
        }

        // symbolPrefabs is read with the same index as symbolFrequencies, so it needs at least as
        // many entries.
        SavedSymbolFrequencies = new List<int>();
        for (int i = 0; i < slot.symbolFrequencies.Count; i++)
        {
            GameObject symbolPrefab = slot.symbolPrefabs[i];
            if (symbolPrefab == null)
            {
                SavedSymbolFrequencies.Add(0);
            }
            else
            {
                SavedSymbolFrequencies.Add(slot.symbolFrequencies[i]);
            }
        }

        CurrentSlotState = SlotState.ready;
        if (iGoSingleTone<EventCharCtrl>.Instance != null)
        {
            iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.Start);
        }
        // Clears any leftover win highlight and restarts the visible symbols before the first
        // spin.
        WinDisplayedStop(false);
    }

    //Slot.OnSpinInsufficentCredits
    public void OnSpinInsufficentCredits()
    {
        Debug.LogWarning("[SLOT FLOW (01)]: 돈이부족합니다");
    }

    //Slot.OnSpinBegin
    private void OnSpinBegin(SlotWinData win)
    {
        // A new spin drops the previous spin's lines and highlights. The full WinDisplayedStop
        // also cancels any reel-land coroutines still waiting on their delay.
        _HideLines();
        WinDisplayedStop(false);
        if (iGoSingleTone<EventCharCtrl>.Instance != null)
        {
            iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.Spin);
        }
    }

    void OnSpinSnap()
    {
        // Only in Normal mode does a snap end auto-spin; during free spins and bonus the flag is
        // left unchanged.
        if (GlobalUserDefine.s_GameMode != GlobalUserDefine.GameMode.Normal)
        {
            return;
        }

        GlobalUserDefine.s_IsAutoSpin = false;
    }

    //Slot.OnAnticipationScatterBegin
    private void OnAnticipationScatterBegin(SlotScatterHitData hit)
    {
        if (slot.state != SlotState.spinning)
        {
            return;
        }
    }

    //Slot.OnScatterSymbolHit
    private void OnScatterSymbolHit(SlotScatterHitData hit)
    {
        // A scatter set counts as bonus when its name contains Bonus or bonus; any other scatter
        // set with enough hits arms free spins.
        bool isBonus = false;
        if (hit.setName.Contains("Bonus") || hit.setName.Contains("bonus"))
        {
            isBonus = true;
        }

        // For example, three hits on a set named Bonus_A switch to Bonus mode. Three hits on a set
        // without bonus in its name set one free spin and FreeSpin_Ready. Two hits change nothing.
        if (hit.hits >= 3)
        {
            if (isBonus)
            {
                GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.Bonus;
                Debug.LogWarning("[SLOT FLOW (03)]: 게임모드전환 - 보너스");
            }
            else
            {
                // Always exactly one free spin, which ChangeFreeSpinMode counts down when that
                // free spin's reels land.
                GlobalUserDefine.FreeSpinCount = 1;
                GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.FreeSpin_Ready;
                Debug.LogWarning("[SLOT FLOW (03)]: 게임모드전환 - 프리스핀");
            }
        }
    }

    //Slot.OnReelLand
    private void OnReelLand(int reelIndex, float stopTime)
    {
        // Started by name so that StopCoroutine("OnReelLandEx") in WinDisplayedStop can cancel it.
        // A string-started coroutine takes one argument, so both values travel boxed in an object
        // array.
        object[] parms = new object[] { reelIndex, stopTime };
        StartCoroutine("OnReelLandEx", parms);
    }

    IEnumerator OnReelLandEx(object[] parms)
    {
        int reelIndex = (int)parms[0];
        float fDelay = (float)parms[1];

        yield return new WaitForSeconds(fDelay);

        LineToSymbolPlay(reelIndex);
        // Reel indices here are 1-based, since LineToSymbolPlay reads reels[reelIndex - 1].
        // Equality with the reel count therefore marks the last reel, and everything below runs
        // once per spin.
        if (reelIndex == slot.reels.Count)
        {
            SaveUserTable.SaveMachine(slot, true);

            if (iGoSingleTone<AudioToolkitEx>.Instance != null)
            {
                iGoSingleTone<AudioToolkitEx>.Instance.StopBGM();
            }

            if (iGoSingleTone<EventCharCtrl>.Instance != null)
            {
                iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.Snap);
            }

            // Lines and win events are shown only when the spin paid; the lines are hidden again
            // once WinDisplayedStart finishes.
            SlotWinSpin wins = slot.GetComponent<SlotCompute>().slotWinSpin;
            if (wins.totalWon > 0)
            {
                List<SlotWinData> CurWins = slot.refs.compute.lineResultData;
                if (CurWins != null)
                {
                    _ShowLinesAll(CurWins);

                    // Stepping the inner iterator by hand keeps the win display inside this
                    // OnReelLandEx coroutine. Its yields are passed to Unity, and stopping
                    // OnReelLandEx by name also stops it.
                    IEnumerator winDisplay = WinDisplayedStart(wins);
                    while (winDisplay.MoveNext())
                    {
                        yield return winDisplay.Current;
                    }

                    _HideLines();
                }
            }

            // Follow-up spin by mode: Normal respins only when auto-spin is on. FreeSpin_Ready and
            // FreeSpin both run ChangeFreeSpinMode first and then always respin. Bonus and the two
            // end modes do not respin in this chain.
            if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal)
            {
                if (GlobalUserDefine.s_IsAutoSpin == true)
                {
                    ClickSpinButton();
                }
            }
            else if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin_Ready)
            {
                IEnumerator freeSpinReady = ChangeFreeSpinMode();
                while (freeSpinReady.MoveNext())
                {
                    yield return freeSpinReady.Current;
                }
                ClickSpinButton();
            }
            else if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin)
            {
                IEnumerator freeSpin = ChangeFreeSpinMode();
                while (freeSpin.MoveNext())
                {
                    yield return freeSpin.Current;
                }
                ClickSpinButton();
            }

            // This check comes after the chain above, so when ChangeFreeSpinMode has just set
            // SnapHold, the mode becomes FreeSpin_End on this same landing, after that spin was
            // already requested.
            if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin_End_SnapHold)
            {
                GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.FreeSpin_End;
                iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.FreeSpinStop);
            }
            else if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin_End)
            {
                // Trace with one free spin: the arming spin lands in FreeSpin_Ready and respins
                // with the free weights. That spin lands in FreeSpin, counts 1 down to 0, restores
                // the weights, reaches FreeSpin_End and respins. That spin lands here, returns to
                // Normal and spins once more.
                Debug.Log("[LOG] FreeSpin_End : " + GlobalUserDefine.FreeSpinWon);
                GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.Normal;
                ClickSpinButton();
            }
        }
    }

    #region Interface Functions
    public SlotState GetSlotState()
    {
        // Reports ready until Start has found the machine.
        if (slot == null)
        {
            return SlotState.ready;
        }

        return slot.state;
    }

    public SlotCredits GetCredits()
    {
        return slot.refs.credits;
    }

    public void SaveSlotMachine()
    {
        // Skips the save until the machine is found and the saved-user table exists, which covers
        // a destroy or pause that arrives before Start.
        if (slot != null && XMLTable<int, SaveUserInfo>.Instance != null)
        {
            SaveUserTable.SaveMachine(slot, true);
        }
    }
    #endregion Interface Functions

    #region .
    void LineToSymbolRestartAll()
    {
        // Reels are counted from 1 and mapped to reels[r - 1]. A null reel ends the whole loop,
        // leaving later reels untouched.
        for (int r = 1; r <= slot.numberOfReels; r++)
        {
            SlotReel reel = slot.reels[r - 1];
            if (reel == null)
            {
                return;
            }

            // Only the visible rows are visited; with reelHeight 5 and reelIndent 1 these are rows
            // 1 to 3.
            for (int i = slot.reelIndent; i < slot.reelHeight - (slot.reelIndent); i++)
            {
                GameObject symbol = reel.symbols[i];
                if (symbol != null)
                {
                    SlotSymbolCtrl script = symbol.GetComponent<SlotSymbolCtrl>();
                    if (script != null)
                    {
                        script.Restart();
                    }
                }
            }
        }
    }

    void LineToSymbolPlay(int reelIndex)
    {
        SlotReel reel = slot.reels[reelIndex - 1];
        if (reel == null)
        {
            return;
        }

        for (int i = slot.reelIndent; i < slot.reelHeight - (slot.reelIndent); i++)
        {
            GameObject symbol = reel.symbols[i];
            if (symbol != null)
            {
                SlotSymbolCtrl script = symbol.GetComponent<SlotSymbolCtrl>();
                // Only symbols flagged UsingFx_Snap replay their effect when their reel lands.
                if (script != null && script.UsingFx_Snap)
                {
                    script.Stop();
                    script.Play();
                }
            }
        }
    }

    public static void ChangeLayersRecursively(Transform trans, string name)
    {
        // Sets the layer on this object and then on every descendant by recursion, looking the
        // layer up by name once per object.
        trans.gameObject.layer = LayerMask.NameToLayer(name);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, name);
        }
    }

    #region 라인 보여주기
    protected void _HideLines()
    {
        slot.refs.lines.hideLines();
    }

    protected void _ShowLinesAll(List<SlotWinData> wins)
    {
        // Hides all lines first so that only the given wins' lines stay on; a null or empty list
        // leaves every line hidden.
        slot.refs.lines.hideLines();

        if (wins != null && wins.Count > 0)
        {
            foreach (SlotWinData data in wins)
            {
                slot.refs.lines.displayLineMulti(data.lineNumber);
            }
        }
    }

    protected void _ShowLines(SlotWinData win)
    {
        slot.refs.lines.hideLines();

        if (win != null)
        {
            slot.refs.lines.displayLineSingle(win.lineNumber);
        }
    }
    #endregion 라인 보여주기

    /// <summary>
    /// Advances the free-spin mode by one step per last-reel landing and is iterated from
    /// OnReelLandEx. From FreeSpin_Ready it plays the FreeSpin event for 2 seconds when
    /// EventCharCtrl exists. It then sets the weight of Free_1 to 3, Free_2 to 1 and every other
    /// prefab to 0, and switches to FreeSpin.
    /// </summary>
    protected IEnumerator ChangeFreeSpinMode()
    {
        if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin_Ready)
        {
            if (iGoSingleTone<EventCharCtrl>.Instance != null)
            {
                iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.FreeSpin);
                yield return new WaitForSeconds(2f);
                iGoSingleTone<EventCharCtrl>.Instance.Stop();
            }
            
            Debug.LogWarning("[Norrivel] Pay Change FreeSpin Mode");
            for (int i = 0; i < slot.symbolFrequencies.Count; i++)
            {
                GameObject symbolPrefab = slot.symbolPrefabs[i];
                if (symbolPrefab == null)
                {
                    continue;
                }

                if (symbolPrefab.name.Equals("Free_1"))
                {
                    slot.symbolFrequencies[i] = 3;
                }
                else if (symbolPrefab.name.Equals("Free_2"))
                {
                    slot.symbolFrequencies[i] = 1;
                }
                else
                {
                    slot.symbolFrequencies[i] = 0;
                }
            }

            GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.FreeSpin;
        }
        else if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.FreeSpin)
        {
            // Each FreeSpin landing uses up one spin. At zero or below, the count is pinned to 0,
            // the Start weights are restored for every slot with a prefab, and the mode becomes
            // FreeSpin_End_SnapHold.
            GlobalUserDefine.FreeSpinCount--;
            if (GlobalUserDefine.FreeSpinCount <= 0)
            {
                GlobalUserDefine.FreeSpinCount = 0;
                Debug.LogWarning("[Norrivel] Pay Change FreeSpin Mode : Pay");
                for (int i = 0; i < slot.symbolFrequencies.Count; i++)
                {
                    GameObject symbolPrefab = slot.symbolPrefabs[i];
                    if (symbolPrefab == null)
                    {
                        continue;
                    }

                    slot.symbolFrequencies[i] = SavedSymbolFrequencies[i];
                }

                GlobalUserDefine.s_GameMode = GlobalUserDefine.GameMode.FreeSpin_End_SnapHold;
            }
        }
    }

    /// <summary>
    /// Both modes spin the same way, but outside Normal the try counter on the saved user record
    /// goes up first. Does nothing before Start has found the machine.
    /// </summary>
    public void ClickSpinButton()
    {
        if (slot == null)
        {
            return;
        }

        if (GlobalUserDefine.s_GameMode == GlobalUserDefine.GameMode.Normal)
        {
            slot.spin(true);
        }
        else
        {
            SaveUserTable.GetData().Debug_TotalTryFreeSpin++;
            slot.spin(true);
        }
    }
    #endregion .

    #region Test
    /// <summary>
    /// With bLoop false it is a full reset: it stops the win and reel-land coroutines by name,
    /// hides the black panel and stops the event character. In both cases the highlighted symbols
    /// return to the Default layer, the list is dropped and every visible symbol is restarted.
    /// </summary>
    protected void WinDisplayedStop(bool bLoop)
    {
        if (bLoop == false)
        {
            StopCoroutine("WinDisplayedStart");
            StopCoroutine("OnReelLandEx");

            if (iGoSingleTone<EventCharCtrl>.Instance != null)
            {
                iGoSingleTone<EventCharCtrl>.Instance.SetBlackPanelWin(false);
            }

            if (iGoSingleTone<EventCharCtrl>.Instance != null)
            {
                iGoSingleTone<EventCharCtrl>.Instance.Stop();
            }
        }

        if (win_symbols != null)
        {
            foreach (GameObject symbol in win_symbols)
            {
                ChangeLayersRecursively(symbol.transform, "Default");
            }
        }
        win_symbols = null;//null으로 변경해야 부하가 없어진다

        LineToSymbolRestartAll();
    }

    /// <summary>
    /// Plays the win events for a paying spin in order: the Win event, then one five-of-a-kind
    /// event if any line matched five or more, then a mega-win event for large multiples of the
    /// bet, then the counted-up number. Spin input is blocked from the first big event and freed at
    /// the end.
    /// </summary>
    IEnumerator WinDisplayedStart(SlotWinSpin _wins)
    {
        if (_wins.totalWon > 0)
        {
            List<SlotWinData> CurWins = slot.refs.compute.lineResultData;
            float fWaitingEventWin = 0f;

            iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.Win);

            int totalWon = _wins.totalWonAdjusted;
            int powerWon = 0;
            if (totalWon > 0)
            {
                // Integer division of the win by the total bet. For example, winning 5000 on a bet
                // of 100 gives 50 and reaches the mega-win event, while 4999 gives 49 and does
                // not.
                powerWon = _wins.totalWonAdjusted / SaveUserTable.TotalBet();
                Debug.LogError("[LOG] 당첨금액:" + _wins.totalWonAdjusted + ", 배팅액수" +
                    SaveUserTable.TotalBet() + " = 보유액수 :" + SaveUserTable.GetData().TotalCredits);
            }

            if (CurWins != null && CurWins.Count > 0)
            {
                //5개 맞추기
                foreach (SlotWinData data in CurWins)
                {
                    // Only the first line with five or more matches plays the event, because the
                    // break ends the search there.
                    if (data.matches >= 5)
                    {
                        Debug.LogError("Big Win 5 of Kind - Start!!!");

                        yield return new WaitForSeconds(fWaitingEventWin);
                        fWaitingEventWin = 0f;

                        GlobalUserDefine.s_DisableSpinInput = true;
                        if (iGoSingleTone<EventCharCtrl>.Instance != null)
                        {
                            iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.FiveOfKind);
                            yield return new WaitForSeconds(3);
                            iGoSingleTone<EventCharCtrl>.Instance.Stop();
                        }

                        iCameraFade.StartAlphaFade(Color.black, true, 1f);
                        break;
                    }
                }

                //대박 이벤트
                if (powerWon >= 50)
                {

                    // This can run after the five-of-a-kind event on the same spin; each event is
                    // followed by its own StartAlphaFade call.
                    yield return new WaitForSeconds(fWaitingEventWin);
                    fWaitingEventWin = 0f;

                    GlobalUserDefine.s_DisableSpinInput = true;
                    if (iGoSingleTone<EventCharCtrl>.Instance != null)
                    {
                        iGoSingleTone<EventCharCtrl>.Instance.Play(EventCharCtrl.EventType.MegaWin);
                        yield return new WaitForSeconds(3);
                        iGoSingleTone<EventCharCtrl>.Instance.Stop();
                    }

                    iCameraFade.StartAlphaFade(Color.black, true, 1f);
                }

                // The number display runs inside this iterator, so OnReelLandEx waits for it
                // before hiding the lines and spinning again.
                if (iGoSingleTone<EventMegaNumberCtrl>.Instance != null)
                {
                    IEnumerator megaNumber = iGoSingleTone<EventMegaNumberCtrl>.Instance._StartMegaNumber(_wins.totalWonAdjusted);
                    while (megaNumber.MoveNext())
                    {
                        yield return megaNumber.Current;
                    }
                }
            }

            // Reached on every paying spin, including spins where no big event blocked input.
            GlobalUserDefine.s_DisableSpinInput = false;
        }
    }

    /// <summary>
    /// Highlights one winning line. It undoes the previous highlight without stopping coroutines
    /// and shows the black panel. It then moves each winning symbol's hierarchy to TransparentFX
    /// and plays that symbol's own effect if UsingFx_WinLoop is set, or Bright otherwise. A null or
    /// empty symbol list leaves nothing highlighted.
    /// </summary>
    protected void WinDisplayedLoop(SlotWinData win)
    {
        WinDisplayedStop(true);
        win_symbols = win.symbols;
        if (win_symbols == null || win_symbols.Count == 0)
        {
            return;
        }

        if (iGoSingleTone<EventCharCtrl>.Instance != null)
        {
            iGoSingleTone<EventCharCtrl>.Instance.SetBlackPanelWin(true);
        }

        for (int symbolIndex = 0; symbolIndex < win_symbols.Count; symbolIndex++)
        {
            GameObject symbol = win_symbols[symbolIndex];

            ChangeLayersRecursively(symbol.transform, "TransparentFX");

            SlotSymbolCtrl script = symbol.GetComponent<SlotSymbolCtrl>();
            if (script != null)
            {
                if (script.UsingFx_WinLoop)
                {
                    script.Play();                  
                }
                else
                {
                    script.Play(SlotSymbolCtrl.SymbolEvent.Bright);
                }
            }
        }
    }
    #endregion Test
}

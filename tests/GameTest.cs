using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example does (its levels, its data) in a save folder of its own, and
/// keeps the log lines.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "slot-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Debug.Logged += OnLog;
    }

    void OnLog(LogType type, string message) { Log.Add(message); }

    public void Dispose()
    {
        Engine.Reset();
        Debug.Logged -= OnLog;
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }

    /// <summary>A fresh process: the game's statics as they are at launch.</summary>
    static void FreshProcess()
    {
        GlobalUserDefine.s_IsAutoSpin = false;
        GlobalUserDefine.Reset();
        iDownloadMaster.preDownloadXMLAll = iDownloadMaster.PreDownloadXMLState.BEGIN;
        iDownloadMaster.IsFailedDownloadFile = false;
        iDownloadMaster.IsCleanAssetsVersionTable = false;
        iDownloadMaster.fAccumProgress_Front = iDownloadMaster.fAccumProgress_Background = -1f;
    }

    /// <summary>Boots with a save file holding these credits and waits until play_001 is shown.</summary>
    protected void Start(int credits = 1000, int seed = 1)
    {
        FreshProcess();
        Host.Boot(SaveDir, seed);
        SaveUserTable.GetData().TotalCredits = credits;
        XMLTable<int, SaveUserInfo>.Instance.SaveData();
        FreshProcess();
        Host.Boot(SaveDir, seed);
        Engine.Run(2f);
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Host.Command(c);
    }

    /// <summary>Through the debug menu, as a user would.</summary>
    protected static void Go(string level)
    {
        Do("gui Debugging Menu", "gui " + level, "gui Debugging Menu");
        Engine.Run(3f);
    }

    protected static GameObject Find(string name) { return GameObject.Find(name); }
    protected static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
    protected static Slot Machine { get { return GameObject.FindGameObjectWithTag("SlotMachine").GetComponent<Slot>(); } }

    protected string Saved(string field)
    {
        string xml = File.ReadAllText(Path.Combine(SaveDir, "saveusertable.xml"));
        return Regex.Match(xml, " " + field + "=\"([^\"]*)\"").Groups[1].Value;
    }

    /// <summary>Every cell draws this symbol of the play machine (0 Cherry .. 4 Dragon, 5 Scatter).</summary>
    protected static void Force(Slot slot, int symbol)
    {
        for (int i = 0; i < slot.symbolFrequencies.Count; i++) slot.symbolFrequencies[i] = i == symbol ? 1 : 0;
    }
}

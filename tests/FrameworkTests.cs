/*
 * Runs the game through the test host and checks what it shows, logs and saves. Start boots from a
 * save file, and Do sends host commands: "gui" presses a drawn button by its label, and "click"
 * and "send" act on named objects. Engine.Step moves one frame and Engine.Run moves a span of
 * seconds. Assertions then read GUI.Drawn, the Log lines, objects found by name, and fields in the
 * saved XML. Drain and LoadQueued turn a download master's Load enumerator into a value by
 * stepping one frame per MoveNext. The save-table tests skip the full boot and use SaveTableAlone
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The framework and screen jobs, from the example's start.</summary>
public class FrameworkTests : GameTest
{
    [Fact]
    public void DebugMenu_ListsTheLevelsLoadsOneAndPatches()
    {
        Start(1000);
        iDownloadMaster.IsCleanAssetsVersionTable = true; // a new version list came with this start
        Do("gui Debugging Menu");
        // Assert.Equal on sequences checks both order and count, so the level buttons must be
        // drawn in Scenes.Levels order, and no other drawn entry may contain "_00".
        Assert.Equal(Scenes.Levels.Select(l => "Button: " + l), GUI.Drawn.Where(d => d.Contains("_00")));
        Assert.Contains("Button: Update Patch", GUI.Drawn);

        Find("play_001").SetActive(false); // a hidden level is cut as well
        Do("gui end_001");
        // Three seconds give the level switch time to finish. Loading end_001 destroys play_001,
        // even while it is inactive, and removes that scene's download table entry.
        Engine.Run(3f);
        Assert.Null(Find("play_001"));
        Assert.NotNull(Find("UIStageEnd"));
        Assert.Null(iDownloadMaster.Instance.GetDownloadTable("scenes/play_001"));

        Do("gui Update Patch");
        Engine.Run(3f);
        Assert.Contains("[GoFrameWork] Start BackgroundDownload:9", Log);
        Assert.Equal(8, Log.Count(l => l.StartsWith("[GoFrameWork] Complete BackgroundDownload:")));
        Assert.Contains("[GoFrameWork] End BackgroundDownload", Log);
    }

    [Fact]
    public void Downloads_DrawTheirProgressAndAFailureOffersQuit()
    {
        Start(1000);
        Do("gui Debugging Menu", "gui end_001");
        var drawn = new HashSet<string>();
        // The draws are merged over 90 frames, so a label or texture drawn in any one of those
        // frames counts.
        for (int i = 0; i < 90; i++) { Engine.Step(); drawn.UnionWith(GUI.Drawn); }
        Assert.Contains("Label: Download to .. scenes/end_001", drawn);
        Assert.Contains("Texture: ProgressEmpty 440x10", drawn);
        Assert.Contains(drawn, d => d.StartsWith("Texture: ProgressFull"));
        Assert.DoesNotContain(drawn, d => d.Contains("Quit Application"));

        // A file queued behind another is waited for; names are matched in lower case.
        Assert.Equal("body@blue", LoadQueued<Material>("char01_materials/body@red", "char01_materials/body@blue").name);
        // The name is given in mixed case and still resolves to "head@red", because lookups are
        // done in lower case.
        Assert.Equal("head@red", Drain(iDownloadMaster.Instance.Load<Material>(null, "CHAR01_materials/head@red", null)).name);

        // The bundles' folder is gone: a patch keeps its bar up while it retries, a download fails.
        WWWPATH.Instance.PATH_FTP = Path.Combine(SaveDir, "missing") + "/";
        iDownloadMaster.IsCleanAssetsVersionTable = true;
        Do("gui Update Patch");
        Engine.Step();
        // One frame after the patch starts, the full bar is drawn 0 wide: the retry shows no
        // progress, but the bar stays up.
        Assert.Contains("Texture: ProgressFull 0x10", GUI.Drawn);
        Assert.Null(LoadQueued<Material>("char01/body", "char01_materials/head@blue"));
        // A failed download leaves no table entry behind, both for the file that ran first and for
        // the queued file.
        Assert.Null(iDownloadMaster.Instance.GetDownloadTable("char01/body"));
        Assert.Contains(Log, l => l.StartsWith("[GoFrameWork] Can not Download to File:char01_materials/head@blue"));
        Assert.Null(iDownloadMaster.Instance.GetDownloadTable("char01_materials/head@blue"));
        // After a failed download, the quit offer is drawn, and pressing it sets
        // Engine.QuitRequested.
        Assert.Contains("Button: Click to Quit Application...", GUI.Drawn);
        Do("gui Quit Application");
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>Runs a Load to its end, a frame a step.</summary>
    static T Drain<T>(IEnumerator<T> load)
    {
        // MoveNext returning true means the load is still waiting, so one frame is stepped per
        // wait. After 300 waits the test fails rather than hangs. Once MoveNext returns false,
        // Current holds the loaded value, or null on failure.
        for (int frames = 0; load.MoveNext(); frames++)
        {
            Assert.True(frames < 300, "Load still waits");
            Engine.Step();
        }
        return load.Current;
    }

    /// <summary>Loads a file that waits in the queue behind another download.</summary>
    static T LoadQueued<T>(string first, string file) where T : class
    {
        // The first file is added and given a frame to start. The second file is then added, and
        // its Load enumerator is made before EndProgress, so it is still queued behind the first
        // when Drain begins.
        iDownloadMaster.Instance.BeginProgress();
        iDownloadMaster.Instance.Add(null, first, null, null);
        Engine.Step();
        iDownloadMaster.Instance.Add(null, file, null, null);
        IEnumerator<T> load = iDownloadMaster.Instance.Load<T>(null, file, null);
        iDownloadMaster.Instance.EndProgress();
        return Drain(load);
    }

    [Fact]
    public void Preparation_ShowsItsObjectsEvenWhenItsScenesFail()
    {
        Start(1000);
        // Every scene fetch fails from here on, so the preparation has to finish on failed
        // downloads.
        WWWPATH.Instance.PATH_FTP = Path.Combine(SaveDir, "missing") + "/";
        // A prepared root whose own scene has not reported back yet, and which adds a scene too.
        iDownloadMaster.Instance.BeginProgress();
        // The scene is registered before its root object exists, which stands for a scene that has
        // not reported back yet.
        iSceneMaster.Instance.AddScene("end_001", null, false);
        GameObject root = new GameObject("end_001");
        GameObject shown = new GameObject("Shown");
        shown.transform.parent = root.transform;
        iPreDownloading prepared = root.AddComponent<iPreDownloading>();
        prepared.AddSceneNames = new[] { "ugui_001" };
        // Adding iPreDownloading hides the root's children at once; the test expects them shown
        // again once preparation ends.
        Assert.False(shown.activeSelf);
        Engine.Step();
        iDownloadMaster.Instance.EndProgress();
        Engine.Run(2f);

        Assert.True(prepared.CompletePreDownloading);
        Assert.True(shown.activeSelf);
    }

    static SaveUserTable SaveTableAlone(string dir, bool security)
    {
        // Engine.Reset clears the previous boot, and only WWWPATH and the save table are built, so
        // a table is loaded without the rest of the game. With path_type SAVE, its files go under
        // dir.
        Engine.Reset();
        Application.persistentDataPath = dir;
        new GameObject("GoFrameWork").AddComponent<WWWPATH>();
        SaveUserTable table = new GameObject("SaveUserTable").AddComponent<SaveUserTable>();
        table.path_type = XML_Hader.PATH_TYPE.SAVE;
        table.UsingSecurity = security;
        return table;
    }

    [Fact]
    public void SaveTable_IsWrittenReadBackAndWrittenEncrypted()
    {
        SaveUserTable table = SaveTableAlone(SaveDir, true);
        table.LoadTable();
        Assert.Equal(XML_Hader.DWONLOAD_STATE.COMPLETE, table.DownloadState);

        SaveUserTable.GetData().TotalCredits = 4321;
        table.SaveData();
        // Saved reads the plain file "saveusertable.xml". The encrypted copy ("_xxx") must not
        // show the number as text, but must hold it once decrypted with WWWPATH's XMLSecurityKey.
        Assert.Equal("4321", Saved("total_credits"));
        string secret = File.ReadAllText(Path.Combine(SaveDir, "saveusertable.xml_xxx"));
        Assert.DoesNotContain("4321", secret);
        Assert.Contains("total_credits=\"4321\"", WWWPATH.Decrypt(secret, WWWPATH.Instance.XMLSecurityKey));

        table = SaveTableAlone(SaveDir, true);
        table.LoadTable();
        Assert.Equal(4321, SaveUserTable.GetData().TotalCredits);

        // An edit to the plain copy is not taken.
        string plain = Path.Combine(SaveDir, "saveusertable.xml");
        File.WriteAllText(plain, File.ReadAllText(plain).Replace("4321", "99999"));
        table = SaveTableAlone(SaveDir, true);
        table.LoadTable();
        Assert.Equal(4321, SaveUserTable.GetData().TotalCredits);
    }

    [Fact]
    public void SaveTable_WhoseFieldsChanged_IsReset()
    {
        Directory.CreateDirectory(SaveDir);
        // This save file holds only index and total_credits. LoadTable treats it as an old format:
        // it logs the fix, rewrites the file with every field, and resets the credits to 0 and
        // collectTimer to "0".
        File.WriteAllText(Path.Combine(SaveDir, "saveusertable.xml"), "<_ROOT><instance index=\"0\" total_credits=\"99\" /></_ROOT>");
        SaveUserTable table = SaveTableAlone(SaveDir, false);
        table.LoadTable();

        Assert.Contains("Fixed XML File, Overwritting New Format", Log);
        Assert.Equal(XML_Hader.DWONLOAD_STATE.COMPLETE, table.DownloadState);
        Assert.Equal(0, SaveUserTable.GetData().TotalCredits);
        Assert.Equal("0", Saved("collectTimer"));

        // A read-only table whose fields changed fails instead of loading itself again and again.
        Directory.CreateDirectory(Path.Combine(SaveDir, "table"));
        File.WriteAllText(Path.Combine(SaveDir, "table", "localizationtable.xml"), "<_ROOT><instance id=\"a\" /></_ROOT>");
        Application.streamingAssetsPath = SaveDir;
        // Called only to reset the engine and rebuild WWWPATH, with streamingAssetsPath now
        // pointing at SaveDir. The localization file there lacks the table's fields, and the load
        // must end in ERROR.
        SaveTableAlone(SaveDir, false);
        LocalizationTable local = new GameObject("LocalizationTable").AddComponent<LocalizationTable>();
        local.path_type = XML_Hader.PATH_TYPE.STREAMING;
        local.LoadTable();
        Assert.Equal(XML_Hader.DWONLOAD_STATE.ERROR, local.DownloadState);
    }

    [Fact]
    public void Intro_ChestPaysOnceCharactersUnlockAndPlaySaves()
    {
        Start(1000);
        Go("intro_001");
        Animation chest = Find("chest_large").GetComponent<Animation>();
        Assert.True(chest.IsPlaying("idle"));

        Do("click chest_large");
        long collected = SaveUserTable.GetData().CollectTimer;
        // CollectTimer must fall within 0 to 5 seconds before the client clock, and the same value
        // must be written to the save file.
        Assert.InRange(iUtil.GetClientTime() - collected, 0, 5);
        Assert.Equal(collected.ToString(), Saved("collectTimer"));
        Assert.True(chest.IsPlaying("open"));
        Assert.Contains("[Sound] play EventHit", Log);
        Engine.Run(2f);
        // A second click, after the open animation, pays nothing again: the timer is unchanged,
        // and FXOpenBox has played only once.
        Do("click chest_large");
        Assert.Equal(collected, SaveUserTable.GetData().CollectTimer);
        Assert.Equal(1, Log.Count(l => l == "[Sound] play FXOpenBox"));
        Assert.NotNull(Find("Label(CollectionTime)"));

        // Level 1: only the first character is open.
        Assert.False(Find("Button(Char01)").transform.FindChild("Lock").gameObject.activeSelf);
        Assert.True(Find("Button(Char02)").transform.FindChild("Lock").gameObject.activeSelf);
        // Touching the locked button returns false, so only Char01 reacts at level 1.
        Assert.False(UICamera.Touch(Find("Button(Char02)")));
        SaveUserTable.GetData().SelectCharacter = 3;
        Do("click Button(Char01)");
        // SelectCharacter is zero-based: clicking Char01 sets it to 0 from the 3 set above, runs
        // Char01 and leaves Char05 idle.
        Assert.Equal(0, SaveUserTable.GetData().SelectCharacter);
        Assert.Equal("Run", Find("Char01").GetComponent<Animator>().state);
        Assert.Equal("Idle", Find("Char05").GetComponent<Animator>().state);
        SaveUserTable.GetData().CurExp = 42;
        Do("click Button(Play)");
        // Pressing Play writes CurExp to the save file as "exp".
        Assert.Equal("42", Saved("exp"));
    }

    [Fact]
    public void CustomCharacter_CombinesBundledPartsAndCutsTheOldMaterial()
    {
        Start(1000);
        Go("intro_001");
        GameObject body = Find("Character");
        SkinnedMeshRenderer smr = body.GetComponent<SkinnedMeshRenderer>();

        // The parts are combined into one renderer on the root, with one submesh per part. Each
        // part brings its own bones, so "Bip001" appears twice.
        Assert.Equal(new[] { smr }, body.GetComponentsInChildren<SkinnedMeshRenderer>());
        Assert.Equal(2, smr.sharedMesh.subMeshCount);
        Assert.Equal(new[] { "Bip001", "Bip001 body", "Bip001", "Bip001 head" }, smr.bones.Select(b => b.name));
        Assert.Equal(new[] { "body@red", "head@red" }, smr.materials.Select(m => m.name));
        Assert.True(iDownloadMaster.Instance.GetDownloadTable("char01/body").UsingPacking);

        body.GetComponent<CustomCharacterRoot>().Generate(new[] { "body@blue", "head@red" });
        Engine.Run(1f);
        Assert.Equal(new[] { "body@blue", "head@red" }, smr.materials.Select(m => m.name));
        // Regenerating with a blue body removes the table entry of the red body material it no
        // longer uses. head@red is still in use, so its entry stays.
        Assert.Null(iDownloadMaster.Instance.GetDownloadTable("char01_materials/body@red"));
        Assert.NotNull(iDownloadMaster.Instance.GetDownloadTable("char01_materials/head@red"));
    }

    [Fact]
    public void AnimationSetsAndAnimatorEvents_PlayTheirSetsSoundsAndEffects()
    {
        Start(1000);
        Go("intro_001");
        iAnimationSetMng sets = Find("AnimationSet").GetComponent<iAnimationSetMng>();
        AnimationState attack = Find("Model").GetComponent<Animation>()["Attack"];

        // Before any set has played, there are no event times.
        Assert.Null(sets.GetEventTimes());
        Do("send AnimationSet Play Attack");
        Assert.Equal(1.5f, attack.speed);
        Assert.Equal(WrapMode.Once, attack.wrapMode);
        Assert.Contains("[Sound] play Attack", Log);
        Assert.False(sets.IsEndOfFrame());
        Assert.False(sets.IsEndOfFrame("Nope"));
        Assert.Equal("Idle", sets.GetNextComboName());
        Assert.Equal(0.2f, sets.GetCamShakeDistance());
        // AddSpeed adds to the speed the set gave: 1.5 + 0.5 = 2. At that speed, 0.4 seconds reach
        // the set's end frame.
        sets.AddSpeed("Attack", 0.5f);
        Assert.Equal(2f, attack.speed);
        Engine.Run(0.4f);
        Assert.True(sets.IsEndOfFrame());

        // The selected character's state change: its sound, its effect spawned under its holder.
        Assert.Contains("[Sound] play CharRun", Log);
        Do("send Char01 FxEvent");
        Assert.NotNull(Find("FxRun(Clone)"));
        Assert.Equal(Find("CharHolder01").transform, Find("FxRun(Clone)").transform.parent);
        // The spawned effect is gone after 3.1 seconds.
        Engine.Run(3.1f);
        Assert.Null(Find("FxRun(Clone)"));
    }

    [Fact]
    public void StageEnd_LogsItsScreenAndPlaysItsMusic()
    {
        Start(1000);
        Go("end_001");
        Assert.Contains("[Analytics] screen UIStageEnd", Log);
        Assert.Contains("[Sound] play BGM_End (loop)", Log);
    }

    [Fact]
    public void Effects_RunAsTheirScriptsSay()
    {
        Start(1000);
        // The spin effect flew to the level panel; destroyed, it shook the panel and played GetExp.
        Assert.Contains("Callback", Log);
        Assert.Contains("[Sound] play GetExp", Log);
        Engine.Run(1f);
        // After the shake, the panel's scale has returned to one.
        Assert.Equal(Vector3.one, Find("LevelPanel").transform.localScale);

        Material shine = Find("ShineSprite").GetComponent<SpriteRenderer>().material;
        var seen = new List<float>();
        // The intensity is sampled every frame for 240 frames. It must rise above 2.5, and at
        // least two samples must fall between 2.5 and 2.6.
        for (int i = 0; i < 240; i++) { Engine.Step(); seen.Add(shine.GetFloat("_Intensity")); }
        Assert.True(seen.Max() > 2.5f);
        Assert.True(seen.Count(v => v > 2.5f && v < 2.6f) >= 2);
    }

    [Fact]
    public void Effects_WinBoxStarAndCameraShakes()
    {
        Start(1000);
        GameObject box = Find("WinBox");
        box.SetActive(false);
        box.SetActive(true);
        // Re-activating the box restarts its effect. The sprite stays hidden at 0.9 seconds and is
        // shown by 1.1 seconds.
        Engine.Run(0.9f);
        Assert.False(box.GetComponent<SpriteRenderer>().enabled);
        Engine.Run(0.2f);
        Assert.True(box.GetComponent<SpriteRenderer>().enabled);

        GameObject levelUp = (GameObject)Object.Instantiate(Find("FxLevelUp"));
        Engine.Run(1.3f);
        Assert.False(levelUp.transform.FindChild("Star").gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(levelUp.transform.FindChild("Star").gameObject.activeSelf);

        EventUICameraCtrl camera = Find("MainCamera").GetComponent<EventUICameraCtrl>();
        // Each shake first moves the camera to the negative side on its axis. The X shake has
        // settled back at zero within 0.25 seconds.
        camera.OnShakeCameraX(0f);
        Engine.Run(0.05f);
        Assert.True(camera.transform.position.x < 0f);
        Engine.Run(0.2f);
        Assert.Equal(Vector3.zero, camera.transform.position);
        camera.OnShakeCameraY(0f);
        Engine.Run(0.05f);
        Assert.True(camera.transform.position.y < 0f);
        Assert.Contains("[Sound] play SnapSpin", Log);
    }

    [Fact]
    public void SymbolEvents_ChangeTheirSymbol()
    {
        Start(1000);
        SlotSymbolCtrl symbol = Machine.reels[0].symbols[1].GetComponent<SlotSymbolCtrl>();
        Material material = symbol.GetComponent<SpriteRenderer>().material;

        symbol.Play(SlotSymbolCtrl.SymbolEvent.Bright);
        Engine.Run(0.5f);
        // The Bright event switches the material to the Gray&Bright shader and raises _Intensity
        // above 1.9 within half a second.
        Assert.Equal("SolreDor/SpriteFX (Gray&Bright)", material.shader.name);
        Assert.True(material.GetFloat("_Intensity") > 1.9f);
        symbol.Play(SlotSymbolCtrl.SymbolEvent.Gray);
        Engine.Run(0.2f);
        Assert.True(material.GetFloat("_EffectAmount") > 0.9f);
        symbol.Play(SlotSymbolCtrl.SymbolEvent.Rotate);
        Engine.Run(0.1f);
        Assert.NotEqual(0f, symbol.transform.localEulerAngles.y);
        symbol.Play(SlotSymbolCtrl.SymbolEvent.ZoomIn);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1f), symbol.transform.localScale);
        symbol.Play(SlotSymbolCtrl.SymbolEvent.PunchScale);
        Engine.Run(0.6f);
        // PunchScale ends back at scale one, after the 1.2 zoom set just above.
        Assert.Equal(Vector3.one, symbol.transform.localScale);
        symbol.Play(SlotSymbolCtrl.SymbolEvent.Shine);
        Assert.Equal("SolreDor/LogoShine", material.shader.name);
    }

    [Fact]
    public void LikeGame_OpensTheStore()
    {
        Start(1000);
        Do("send EventCharCtrl OnButtonLikeGame");
        Assert.Contains("[OpenURL] " + GlobalUserDefine.url_market_google, Log);
    }

    [Fact]
    public void Tables_AnswerTheirQueriesAndEdits()
    {
        Start(1000);
        Assert.Equal("SPIN", LocalizationTable.text(LocalizationTable.type.Label_002));
        // A missing key gives null and logs "Not Find LocalizationTable:" with the key.
        Assert.Null(LocalizationTable.text("Nope"));
        Assert.Contains("Not Find LocalizationTable:Nope", Log);

        var table = XMLTable<string, LocalData>.Instance;
        // The first key comes from FindAllKey, which follows the order chosen here: descending
        // puts MSG_005 first, and ascending puts Label_001 first.
        table.OrderByKeyDescending();
        var keys = new List<string>();
        table.FindAllKey(ref keys);
        Assert.Equal("MSG_005", keys[0]);
        table.OrderByKey();
        keys.Clear();
        table.FindAllKey(ref keys);
        Assert.Equal("Label_001", keys[0]);
        Assert.Equal(new[] { "MSG_004", "MSG_005" }, table.WhereValue(p => p.Key.StartsWith("MSG")));
        table.AddData("New", new LocalData { id = "New", field = "new" });
        Assert.Equal("new", LocalizationTable.text("New"));
        table.CutData("New");
        var all = new List<LocalData>();
        table.FindAllData(ref all);
        // "New" is added and then cut, so the table is back to its 12 entries.
        Assert.Equal(12, all.Count);

        AssetsVersionTable versions = Find("iDownloadMaster").GetComponent<AssetsVersionTable>();
        var ftp = new ArrayList();
        // With true, FindAllKey gives 9 keys. Filtered to "char01", FindAllData gives 8 entries.
        versions.FindAllKey(ref ftp, true);
        Assert.Equal(9, ftp.Count);
        var data = new List<AssetBundleVersionData>();
        versions.FindAllData(ref data, new[] { "char01" }, true);
        Assert.Equal(8, data.Count);
    }
}

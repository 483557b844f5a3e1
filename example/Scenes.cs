// The levels Unity would load, built as their scenes would hold them, and the assets (prefabs,
// bundle contents, resources) those scenes refer to. Art and sounds are blank placeholders.
// Part of the example host, not of the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps only two name tables as state. Register pairs each level name with the static method that
/// builds that level's objects, and makes the bundle assets and the 5ReelSlot2D resource at once
/// through Prefab.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The four levels after boot. GoFrameWork hands this same array to iSceneMaster.SceneName, so
    /// a name added here has no builder unless Register also registers it.
    /// </summary>
    public static readonly string[] Levels = { "play_001", "intro_001", "ugui_001", "end_001" };

    /// <summary>
    /// Each name becomes a blank clip in GoFrameWork, and AudioToolkitEx.Play finds clips by exact
    /// name, so a sound is found only if its name is here. Scatter, CharRun and Attack are the
    /// names given to the symbol, character and animation-set settings below.
    /// </summary>
    static readonly string[] Sounds =
    {
        "Animal_squirrel", "BGM_End", "BGM_Intro", "Button", "EventHit", "EventMegaCoin1", "EventMegaCoin2",
        "FXOpenBox", "Fiveof", "GetExp", "MegaWin", "SnapSpin", "TouchSymbol", "WonNormal2",
        "Scatter", "CharRun", "Attack",
    };

    /// <summary>
    /// Host.Boot calls this before loading GoFrameWork, so the bundle assets and the resource exist
    /// before any level is built.
    /// </summary>
    public static void Register()
    {
        RegisterBundles();
        Engine.RegisterLevel("GoFrameWork", GoFrameWork);
        Engine.RegisterLevel("play_001", Play);
        Engine.RegisterLevel("intro_001", Intro);
        Engine.RegisterLevel("ugui_001", Ugui);
        Engine.RegisterLevel("end_001", End);
        // The same machine as play_001's, but as a resource with SlotSimpleGUI instead of
        // SlotCallback, and without the SlotMachine tag.
        Engine.RegisterResource("5ReelSlot2D", Prefab("5ReelSlot2D", go =>
        {
            SlotMachine(go);
            go.AddComponent<SlotSimpleGUI>();
        }));
    }

    /// <summary>
    /// Parents the object before setting its active flag. Passing active false gives an object that
    /// starts hidden, as the panels and effects below do.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The label's object is always active, and its text defaults to empty.
    /// </summary>
    static UILabel Label(string name, Transform parent, string text = "")
    {
        var label = Obj(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>An NGUI button: a collider to touch, and its text.</summary>
    static GameObject NguiButton(string name, Transform parent, string text = null, bool enabled = true)
    {
        GameObject go = Obj(name, parent);
        // The collider's enabled flag is passed through, and the Intro character buttons start
        // with it off.
        go.AddComponent<BoxCollider2D>().enabled = enabled;
        // With no text there is no UILabel. Callers that read GetComponent<UILabel>() from a
        // button, such as the OK and Cancel buttons, must therefore pass text.
        if (text != null) go.AddComponent<UILabel>().text = text;
        return go;
    }

    static GameObject Prefab(string name, Action<GameObject> build)
    {
        // Saves and restores the previous flag instead of clearing it, so nested builds keep it
        // set. The 5ReelSlot2D prefab builds Symbol prefabs, which build Blank ones, and only the
        // outermost finally returns the flag to its value before that call. The finally also
        // restores it if build throws.
        bool was = Engine.BuildingAssets;
        Engine.BuildingAssets = true;
        try
        {
            var go = new GameObject(name);
            build(go);
            return go;
        }
        finally { Engine.BuildingAssets = was; }
    }

    /// <summary>
    /// A prefab with nothing added, used below for the effect prefabs.
    /// </summary>
    static GameObject Blank(string name) { return Prefab(name, go => { }); }

    static Texture2D Texture(string name) { return new Texture2D(1, 1) { name = name }; }

    static AnimationClip Clip(string name, float length) { return new AnimationClip { name = name, length = length }; }

    /// <summary>
    /// Every level except GoFrameWork starts from one of these roots, so each of them gets an
    /// iPreDownloading.
    /// </summary>
    static GameObject LevelRoot(string name)
    {
        GameObject root = Obj(name, null);
        root.AddComponent<iPreDownloading>();
        return root;
    }

    // ---------------------------------------------------------------- GoFrameWork (boot)
    static void GoFrameWork()
    {
        // The boot level: one root under which every shared manager, the audio, ads, download and
        // scene objects, and the main camera are made.
        GameObject root = Obj("GoFrameWork", null);
        WWWPATH path = root.AddComponent<WWWPATH>();
        // Downloads are pointed at the StreamingAssets folder that Host.Boot sets before this
        // level is built.
        path.wwwMODE = WWWPATH.WWW_MODE.FTP_Emulation;
        path.url_emulation = Application.streamingAssetsPath;
        path.CACHE = true;
        Transform r = root.transform;

        Obj("iUtil", r).AddComponent<iUtil>();

        iSystemUI system = Obj("iSystemUI", r).AddComponent<iSystemUI>();
        system.goMessageBox = Obj("MessageBox", system.transform);
        system.label_message = Label("Label(Message)", system.goMessageBox.transform);
        // For OK only the label is kept. For Cancel both the button object and its label are kept.
        system.label_ok = NguiButton("Button(OK)", system.goMessageBox.transform, "OK").GetComponent<UILabel>();
        system.goButtonCancel = NguiButton("Button(Cancel)", system.goMessageBox.transform, "Cancel");
        system.label_cancel = system.goButtonCancel.GetComponent<UILabel>();

        AudioToolkitEx audio = Obj("AudioToolkitEx", r).AddComponent<AudioToolkitEx>();
        // Worked: AudioClip.Create with 44100 samples, one channel and 44100 Hz gives one-second
        // clips, one per Sounds name, in Sounds order.
        audio.Clips = Sounds.Select(s => AudioClip.Create(s, 44100, 1, 44100, false)).ToList();

        Obj("GoogleAnalyticsV3", r).AddComponent<GoogleAnalyticsV3>();
        Obj("UnityAds", r).AddComponent<UnityAds>();
        Obj("GoogleMobileAdsScript", r).AddComponent<GoogleMobileAdsScript>();
        Obj("UIManagerEx", r).AddComponent<UIManagerEx>();

        EventCharCtrl chars = Obj("EventCharCtrl", r).AddComponent<EventCharCtrl>();
        Transform c = chars.transform;
        // Hidden parts start inactive. The FX objects are made with Blank, so they are prefabs and
        // not children of this controller.
        chars.goBlackPanelWin = Obj("BlackPanelWin", c, false);
        chars.goFxWin = Blank("FxWin");
        chars.goTextBackground = Obj("TextBackground", c, false);
        chars.goText = new[]
        {
            Label("Text(FiveOfKind)", c, "5 OF A KIND").gameObject,
            Label("Text(BigWin)", c, "BIG WIN").gameObject,
            Label("Text(MegaWin)", c, "MEGA WIN").gameObject,
        };
        // Label makes active objects, so the three texts are hidden afterwards.
        foreach (GameObject t in chars.goText) t.SetActive(false);
        chars.goEvent_levelup = Obj("Event_LevelUp", c, false);
        chars.goFxFreeSpin = Blank("FxFreeSpin");

        EventMegaNumberCtrl mega = Obj("EventMegaNumberCtrl", r).AddComponent<EventMegaNumberCtrl>();
        mega._Root = Obj("MegaNumber", mega.transform);
        mega.labelNumber = Label("Label(MegaNumber)", mega._Root.transform);
        mega.fxPunch = Blank("FxPunch");

        Obj("EffectSingleton", r).AddComponent<EffectSingleton>();

        iDownloadMaster download = Obj("iDownloadMaster", r).AddComponent<iDownloadMaster>();
        download.Progress_EmptyTex = Texture("ProgressEmpty");
        download.Progress_FullTex = Texture("ProgressFull");
        // The two tables are children of iDownloadMaster and differ only in path_type.
        Obj("LocalizationTable", download.transform).AddComponent<LocalizationTable>().path_type = XML_Hader.PATH_TYPE.STREAMING;
        Obj("SaveUserTable", download.transform).AddComponent<SaveUserTable>().path_type = XML_Hader.PATH_TYPE.SAVE;

        // Receives the Levels array itself, not a copy.
        Obj("iSceneMaster", r).AddComponent<iSceneMaster>().SceneName = Levels;

        GameObject camera = Obj("MainCamera", r);
        // Tagged MainCamera, the tag Unity's Camera.main looks up.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<EventUICameraCtrl>();
    }

    // ---------------------------------------------------------------- play_001
    static GameObject Symbol(string name, bool scatter)
    {
        // Scatter symbols shine and carry an FxScatter effect and the Scatter sound. All others
        // use PunchScale and have no effect.
        return Prefab(name, go =>
        {
            go.AddComponent<SpriteRenderer>();
            SlotSymbolCtrl ctrl = go.AddComponent<SlotSymbolCtrl>();
            ctrl.symbolEvent = scatter ? SlotSymbolCtrl.SymbolEvent.Shine : SlotSymbolCtrl.SymbolEvent.PunchScale;
            if (scatter)
            {
                ctrl.goFX = Blank("FxScatter");
                ctrl.fxSound = "Scatter";
            }
        });
    }

    /// <summary>
    /// Worked: Set("Seven", normal, 3, 0, 2, 20, 50, 150) covers symbol 3 and pays 2 for two
    /// Sevens, up to 150 for five. anticipate gets one flag per pay, true only at index 1 of
    /// scatter sets, so Slot.CountScatters starts anticipation when a reel other than the last
    /// brings the count to exactly two.
    /// </summary>
    static SlotSymbolSet Set(string name, SetsType type, int symbol, params int[] pays)
    {
        var set = new SlotSymbolSet { name = name, type = type };
        set.symbols.Add(symbol);
        set.pays.pays = pays.ToList();
        set.pays.anticipate = pays.Select((p, i) => type == SetsType.scatter && i == 1).ToList();
        return set;
    }

    /// <summary>Five reels of three visible rows, five paylines, five bets.</summary>
    static void SlotMachine(GameObject go)
    {
        string[] names = { "Cherry", "Bell", "Bar", "Seven", "Dragon", "Scatter", "Free_1", "Free_2" };
        Slot slot = go.AddComponent<Slot>();
        // Prefabs follow the order of names, so a symbol's position in names is the index used by
        // symbolFrequencies and by the sets. Scatter is 5, the symbol of the FreeSpin set.
        slot.symbolPrefabs = names.Select(n => Symbol(n, n == "Scatter")).ToList();
        // Worked: the weights sum to 33, so Slot.DrawSymbol gives a Cherry about 10 cells in 33
        // and a Scatter 2 in 33. Free_1 and Free_2 have weight 0 and are never drawn.
        slot.symbolFrequencies = new List<int> { 10, 8, 6, 4, 3, 2, 0, 0 };
        // Each string gives one row per reel. "0,1,2,1,0" goes from row 0 to row 2 at the middle
        // reel and back.
        slot.lines = new[] { "1,1,1,1,1", "0,0,0,0,0", "2,2,2,2,2", "0,1,2,1,0", "2,1,0,1,2" }
            .Select(l => new LinesWrapper { positions = l.Split(',').Select(int.Parse).ToList() }).ToList();
        // Five bet values, all allowed. betPerLineMin and betPerLineMax are 0 and 4, the first and
        // last positions in this five-entry list.
        slot.betsPerLine = new[] { 1, 2, 5, 10, 20 }.Select(v => new aSlot.BetsWrapper { value = v, canBet = true }).ToList();
        slot.betPerLineMin = 0;
        slot.betPerLineMax = 4;
        slot.symbolSets = new List<SlotSymbolSet>
        {
            Set("Cherry", SetsType.normal, 0, 0, 0, 5, 10, 25),
            Set("Bell", SetsType.normal, 1, 0, 0, 8, 15, 40),
            Set("Bar", SetsType.normal, 2, 0, 0, 10, 25, 75),
            Set("Seven", SetsType.normal, 3, 0, 2, 20, 50, 150),
            Set("Dragon", SetsType.normal, 4, 0, 5, 40, 100, 300),
            Set("FreeSpin", SetsType.scatter, 5, 0, 0, 0, 0, 0),
            Set("Free_1", SetsType.normal, 6, 0, 0, 10, 30, 100),
            Set("Free_2", SetsType.normal, 7, 0, 0, 20, 60, 200),
        };
        // Slot's RequireComponent attributes added SlotCredits together with Slot, so this lookup
        // finds it.
        go.GetComponent<SlotCredits>().norrivel_credits = 100;
    }

    static void Play()
    {
        Transform r = LevelRoot("play_001").transform;

        GameObject machine = Obj("SlotMachine", r);
        machine.tag = "SlotMachine";
        SlotMachine(machine);
        machine.AddComponent<SlotCallback>();

        UIEventHUD hud = Obj("UIEventHUD", r).AddComponent<UIEventHUD>();
        Transform h = hud.transform;
        hud.label_credits = Label("Label(Credits)", h);
        hud.label_creditsTitle = Label("Label(CreditsTitle)", h);
        hud.label_bet = Label("Label(Bet)", h);
        hud.label_betTitle = Label("Label(BetTitle)", h);
        hud.label_win = Label("Label(Win)", h);
        hud.label_winTitle = Label("Label(WinTitle)", h);
        // The Spin button has no label of its own. The HUD's two spin labels are its children.
        GameObject spin = NguiButton("Button(Spin)", h);
        hud.label_spin = Label("Label(Spin)", spin.transform);
        hud.label_spin_help = Label("Label(SpinHelp)", spin.transform);
        // The bet buttons are not stored on the HUD. They exist only as named, touchable objects.
        NguiButton("Button(TotalBetUp)", h, "+");
        NguiButton("Button(TotalBetDown)", h, "-");
        hud.goLevelPanel = Obj("LevelPanel", h);
        hud.label_levelTitle = Label("Label(LevelTitle)", hud.goLevelPanel.transform);
        hud.label_expTitle = Label("Label(ExpTitle)", hud.goLevelPanel.transform);
        hud.goDoubleExp = Obj("DoubleExp", h, false);
        // The squirrel prefab has only a collider.
        hud.goSquirrelPrefab = Prefab("squirrelPrefab", go => go.AddComponent<BoxCollider2D>());

        SpinEffectManager effects = Obj("SpinEffectManager", r).AddComponent<SpinEffectManager>();
        // Effects get EffectFrom, placed at (0, -3, 0), as goFrom and the HUD's LevelPanel as
        // goTo.
        effects.IsOnCreate = true;
        effects.goFrom = Obj("EffectFrom", effects.transform);
        effects.goFrom.transform.position = new Vector3(0, -3, 0);
        effects.goTo = hud.goLevelPanel;
        effects.FXPrefabs = new[]
        {
            Prefab("SpinEffect", go =>
            {
                go.AddComponent<EffectSettings>();
                go.AddComponent<EffectSpinCtrl>();
            }),
        };

        GameObject shine = Obj("ShineSprite", r);
        shine.AddComponent<SpriteRenderer>();
        shine.AddComponent<SpriteFXCtrl>();

        // AddComponent returns the renderer, so .gameObject leads back to WinBox for the second
        // component.
        Obj("WinBox", r).AddComponent<SpriteRenderer>().gameObject.AddComponent<EventWinBoxCtrl>();

        FxEvent_LevelUp levelUp = Obj("FxLevelUp", r).AddComponent<FxEvent_LevelUp>();
        levelUp.goStar = Obj("Star", levelUp.transform);

        iAssetsBundleShader shader = Obj("BundleShader", r).AddComponent<iAssetsBundleShader>();
        // One material named SlotMaterial, using the Sprites/Default shader.
        shader.BundleInMaterials = new[] { new Material(Shader.Find("Sprites/Default")) { name = "SlotMaterial" } };
    }

    // ---------------------------------------------------------------- intro_001
    static void RegisterBundles()
    {
        // Registers char01 with the body and head prefabs, and one single-material bundle per part
        // and colour under char01_materials/. That makes four: body@red, body@blue, head@red and
        // head@blue.
        foreach (string part in new[] { "body", "head" })
        {
            Engine.RegisterBundleAsset("char01", part, Prefab(part, go =>
            {
                go.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = part };
                // The bone names match the Bip001 objects that Intro builds under Character.
                go.AddComponent<SkinnedMeshInfo>().bonesName = new List<string> { "Bip001", "Bip001 " + part };
            }));
            foreach (string colour in new[] { "red", "blue" })
            {
                string name = part + "@" + colour;
                Engine.RegisterBundleAsset("char01_materials/" + name, name, new Material(Shader.Find("Standard")) { name = name });
            }
        }
    }

    static void Intro()
    {
        Transform r = LevelRoot("intro_001").transform;

        UIIntro intro = Obj("UIIntro", r).AddComponent<UIIntro>();
        Transform u = intro.transform;
        // The chest is touchable. It has an idle clip that loops and a 1.5-second open clip.
        intro.goChest = NguiButton("chest_large", u);
        Animation chest = intro.goChest.AddComponent<Animation>();
        chest.AddClip(Clip("idle", 1f), "idle");
        chest.AddClip(Clip("open", 1.5f), "open");
        chest["idle"].wrapMode = WrapMode.Loop;
        intro.fxHit = Blank("FxHit");
        intro.label_credits = Label("Label(Credits)", u);
        intro.label_collectionTime = Label("Label(CollectionTime)", Obj("CollectTime", u).transform);
        intro.label_collectTitle = Label("Label(CollectTitle)", Obj("CollectTitle", u).transform, "COLLECT");
        NguiButton("Button(Play)", u, "PLAY");

        intro.CharButtons = new GameObject[5];
        intro.CharAnis = new iAnimatorEventMng[5];
        for (int i = 0; i < 5; i++)
        {
            // Worked: i = 0 gives "01", so the objects run from Button(Char01) to Button(Char05).
            string n = (i + 1).ToString("00");
            // Character buttons start with a disabled collider and a Lock sprite.
            intro.CharButtons[i] = NguiButton("Button(Char" + n + ")", u, null, false);
            Obj("Lock", intro.CharButtons[i].transform).AddComponent<UISprite>();

            GameObject holder = Obj("CharHolder" + n, u);
            GameObject character = Obj("Char" + n, holder.transform);
            iAnimatorEventMng events = character.AddComponent<iAnimatorEventMng>();
            intro.CharAnis[i] = events;
            events.AnimationClipList = new List<AnimationClip> { Clip("Idle", 1f), Clip("Run", 0.8f) };
            // The Run event names CharRun, one of the Sounds, as its audio, with an FxRun effect
            // at scale 1.
            events.AnimatorEventList = new List<AnimatorEvent>
            {
                new AnimatorEvent { name = "Run", AudioClip = "CharRun", EffectPrefab = Blank("FxRun"), EffectScaler = 1f },
            };
        }

        GameObject body = Obj("Character", r);
        // Builds Bip001 under Character with Bip001 body inside it, then finds Bip001 again to add
        // Bip001 head. These match the bone names of the char01 prefabs.
        Obj("Bip001 body", Obj("Bip001", body.transform).transform);
        Obj("Bip001 head", body.transform.FindChild("Bip001"));
        Obj("OldMesh", body.transform).AddComponent<SkinnedMeshRenderer>();
        CustomCharacterRoot custom = body.AddComponent<CustomCharacterRoot>();
        custom.UsingPrevLoading = true;
        custom.ModelsRootPath = "char01";
        custom.MaterialsRootPath = "char01_materials";
        // The model names match the material names registered in RegisterBundles under
        // char01_materials.
        custom.models = new[] { "body@red", "head@red" };

        iAnimationSetMng sets = Obj("AnimationSet", r).AddComponent<iAnimationSetMng>();
        Animation legacy = Obj("Model", sets.transform).AddComponent<Animation>();
        legacy.AddClip(Clip("Idle", 1f), "Idle");
        legacy.AddClip(Clip("Attack", 0.6f), "Attack");
        // The set names match the clip names added to the legacy Animation. Attack runs at speed
        // 1.5, is queued and names Idle as the next animation.
        sets.AniList = new List<AnimationSet>
        {
            new AnimationSet { name = "Idle", loop = true, fade = true },
            new AnimationSet { name = "Attack", speed = 1.5f, queue = true, AudioClip = "Attack", NextPlayAniName = "Idle", CamShakeDistance = 0.2f, CamZoomDistance = 1f },
        };
    }

    // ---------------------------------------------------------------- ugui_001, end_001
    static void Ugui()
    {
        Transform r = LevelRoot("ugui_001").transform;
        GUIMgr gui = Obj("GUIMgr", r).AddComponent<GUIMgr>();
        // A Button named Spin under GUIMgr, which GUIMgr.getButton("Spin") finds by name.
        Obj("Spin", gui.transform).AddComponent<Button>();
        Obj("PrefabUGUISpin", r).AddComponent<PrefabUGUISpin>();
    }

    static void End()
    {
        Transform r = LevelRoot("end_001").transform;
        // The end level holds only UIStageEnd under its root.
        Obj("UIStageEnd", r).AddComponent<UIStageEnd>();
    }
}

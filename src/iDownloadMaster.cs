/*
 * Manages asset bundle downloads as a singleton component. Each requested file gets a child
 * GameObject with an iDownload_AssetBundle, stored in a table keyed by lowercase name so that
 * repeat requests share one entry. Start builds the table and an AssetsVersionTable, then runs
 * PreDownloadXML, and its result gates BackgroundDownload. Foreground downloads queued through
 * AddDownloadTable run one at a time behind the IsDownloadComplete flag, and each also waits for a
 * pending cut, an open progress section and any background fetch of the same file. LateUpdate and
 * OnGUI turn entry progress into front and background bars, and show a quit button after a
 * failure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class iDownloadMaster : MonoBehaviour 
{
    /// <summary>
    /// PreDownloadXML reports these states through its callback. Start stores the latest one in
    /// preDownloadXMLAll, and BackgroundDownload waits for COMPLETE.
    /// </summary>
    public enum PreDownloadXMLState { BEGIN, COMPLETE, RETRY, ERROR };
                                                             

    #region variables..........
    /// <summary>
    /// Added as a component in Start. Its version data for a file or packed directory decides the
    /// table key, the stream or FTP source, and the cache version used in WWWLoad.
    /// </summary>
    AssetsVersionTable assetsVersionTable = null;
    public  bool UsingDistributedFTP = false;


    public delegate void fpResultDownloadTable(PreDownloadXMLState state);

    /// <summary>
    /// Keyed by lowercase filename, or by directory name for packed bundles. It stays null until
    /// Start runs, and most methods return early while it is null.
    /// </summary>
    Dictionary<string, iDownload_AssetBundle> DownloadTable = null;

    private static iDownloadMaster s_instance = null;
    public static iDownloadMaster Instance
    {
        get { return s_instance; }
    }


    /// <summary>
    /// Copied into each entry that is queued while it is set, and AddDownloadTable holds back
    /// downloads until it clears.
    /// </summary>
    bool bActiveProgress = false;
    float fProgress = 0f;

    public  Texture2D Progress_EmptyTex = null;
    public  Texture2D Progress_FullTex  = null;
    public  bool AutoDestroyBundles     = true;

    /// <summary>
    /// False while _Cut waits for a bundle to be destroyed. AddDownloadTable waits for it to become
    /// true before downloading.
    /// </summary>
    bool IsCuttingComplete      = true;
    /// <summary>
    /// Acts as a lock: AddDownloadTable waits for true and then sets false with no yield in
    /// between, so its downloads run one at a time. It is set back to true when the download ends.
    /// Load also waits on it.
    /// </summary>
    public  bool IsDownloadComplete     = true;

    /// <summary>
    /// When false, BackgroundDownload returns without downloading anything.
    /// </summary>
    public static bool IsCleanAssetsVersionTable = false;

    public static PreDownloadXMLState preDownloadXMLAll = PreDownloadXMLState.BEGIN;


    /// <summary>
    /// Attempts per file in BackgroundDownload and per XML table in PreDownloadXML.
    /// </summary>
    public static int RetryDownloadCount = 10;


    /// <summary>
    /// Start sets a 440 by 10 bar, centred horizontally and 20 units above the bottom of
    /// MAX_SCREENSIZE. The file label and the quit button are placed relative to it.
    /// </summary>
    public static Vector2 Progress_Size = Vector2.zero;
    public static Vector2 Progress_Pos  = Vector2.zero;

    public static string CurDownloadFileName = string.Empty;
    /// <summary>
    /// Once true, OnGUI draws the quit button every frame. Nothing in this class sets it back to
    /// false.
    /// </summary>
    public static bool   IsFailedDownloadFile = false;


    /// <summary>
    /// A value of -1 hides the bar; any other value is a fill fraction.
    /// </summary>
    public static float fAccumProgress_Front      = -1f;
    public static float fAccumProgress_Background = -1f;
    /// <summary>
    /// Key of the file BackgroundDownload is fetching. AddDownloadTable waits while this equals the
    /// file it is about to download.
    /// </summary>
    string CurBackgroundLoading_FileName = string.Empty;
    #endregion

    #region function..........
    public float GetProgress()      { return fProgress; }
    public bool  IsActiveProgress() { return bActiveProgress; }

    /// <summary>
    /// The first instance wins and a later copy destroys its own GameObject. The instance is then
    /// found with FindObjectOfType rather than set to this.
    /// </summary>
    void Awake()
    {
        if (s_instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        s_instance = (iDownloadMaster)FindObjectOfType(typeof(iDownloadMaster));
        if (s_instance == null)
        {
            Debug.LogError("an instance of is need in the scene, but ther is none.");
        }

        if (iSystemUI.Instance != null)
        {
            iSystemUI.Instance.CloseMessageBox();
        }
    }

    IEnumerator Start()
    {
        // The rest of Start reads WWWPATH.Instance for the load mode, so it must exist first.
        while (!WWWPATH.Instance)
        {
            yield return null;
        }

        Progress_Size = new Vector2(440, 10);
        Progress_Pos  = new Vector2(iUtil.Instance.MAX_SCREENSIZE.x * 0.5f - Progress_Size.x * 0.5f, iUtil.Instance.MAX_SCREENSIZE.y - 20);


        DownloadTable = new Dictionary<string, iDownload_AssetBundle>();
        // In RES mode the version table reads from the streaming path.
        assetsVersionTable = gameObject.AddComponent(typeof(AssetsVersionTable)) as AssetsVersionTable;
        if (WWWPATH.Instance.wwwMODE == WWWPATH.WWW_MODE.RES)
        {
            assetsVersionTable.path_type = XML_Hader.PATH_TYPE.STREAMING;
        }

        if (assetsVersionTable == null)
        {
            Debug.LogError("[GoFrameWork] Faild Pointer assetsVersionTable");
        }                

        // ResultDownloadTable stores each reported state in preDownloadXMLAll.
        StartCoroutine(PreDownloadXML(gameObject, new fpResultDownloadTable(ResultDownloadTable), false));
    }


    void OnApplicationQuit() { s_instance = null; }


    public void BeginProgress()
    {
        // Progress sections do not nest: a second Begin, or an End with none open, only logs an
        // error.
        if (bActiveProgress)
        {
            Debug.LogError("[GoFrameWork] Already Define BeginProgress");
            return;
        }

        bActiveProgress = true;
        fProgress       = 0f;
    }

    public void EndProgress()
    {
        if (!bActiveProgress)
        {
            Debug.LogError("[GoFrameWork] Not Define BeginProgress");
            return;
        }

        bActiveProgress = false;
    }

    /// <summary>
    /// Packed bundles are keyed by directory, so "maps_scene/scene-a1.xml" gives "maps_scene".
    /// </summary>
    string ConvertPackingPath(string filename)
    {
        return Path.GetDirectoryName(filename);
    }
    //.............................................................
    public iDownload_AssetBundle GetDownloadTable(string filename)
    {
        // This case-insensitive lookup tries the directory key first, so a file inside a packed
        // bundle resolves to the bundle's entry, and then tries the full name. It returns null
        // when neither matches.
        if (DownloadTable == null) { return null; }

        filename = filename.ToLower();


        string packingPath = ConvertPackingPath(filename);


        //iapMain.xml
        if (DownloadTable.ContainsKey(packingPath))
        {
            return DownloadTable[packingPath];
        }

        //maps_scene/scene-a1.xml1
        if (DownloadTable.ContainsKey(filename))
        {
            return DownloadTable[filename];
        }

        return null;
    }

    /// <summary>
    /// A coroutine whose last yielded value is the requested data, which the caller reads from
    /// Current after stepping through the waits.
    /// </summary>
    public IEnumerator<T> Load<T>(GameObject caller, string filename, string contents) where T : class
    {
        while (!IsDownloadComplete) 
        {
            yield return null;
        }


        iDownload_AssetBundle iDownload = GetDownloadTable(filename);

        if (iDownload == null)         
        {
            // Add starts a coroutine that registers the entry before its first yield, so the next
            // lookup finds it unless the version table has no data for the file.
            Add(caller, filename, null, null);
            iDownload = GetDownloadTable(filename);

            if (iDownload == null)
            {
                Debug.LogError("[GoFrameWork] Faild GetDownloadTable ():" + filename);
                yield break;
            }
        }
                                
        // An entry queued by another caller may still be downloading; a failed one gives null.
        while (iDownload.IsDownloading())
        {
            yield return null;
        }

        // Uses the original filename, which for packed bundles names the asset inside the bundle
        // entry.
        yield return (iDownload.GetStreamData<T>(filename));
    }
    //------------------------------------------------------------------
    //▶ Cut Bundles................................
    public IEnumerator CutInBundlesScene(string sceneName)
    {
        // With AutoDestroyBundles off, scene bundles stay loaded.
        if (!AutoDestroyBundles)
        {
            yield break;
        }


        // AddDownloadTable names entries "(scene)filename", so this matches every entry queued by
        // a caller under that root scene. Entries queued with no caller begin with ">>" and never
        // match.
        foreach (Transform t in transform)
        {
            if (t.name.Contains("(" + sceneName + ")"))
            {
                iDownload_AssetBundle iDown = t.GetComponent<iDownload_AssetBundle>();
                if (iDown != null)
                {
                    // Unlike _Cut, this removes the entry from the table at once, without waiting
                    // for the destroy to finish.
                    StartCoroutine(iDown.DestroyObject());                                
                    DownloadTable.Remove(iDown.GetFileName());
                }
            }
        }                
    }
    public void Cut(string filename)
    {
        // Returns at once while _Cut runs as a coroutine.
        StartCoroutine(_Cut(filename));
    }
    IEnumerator _Cut(string filename)
    {
        if (DownloadTable == null) { yield break; }


        filename = filename.ToLower();

        if (GetDownloadTable(filename) == null)
        {
            Debug.LogError("[GoFrameWork] Not Find DownloadTable:" + filename);
            yield break;
        }

        string pathPacking = ConvertPackingPath(filename);
        // Uses the same key choice as AddDownloadTable: a packed directory in the version table
        // wins over the full name.
        if (assetsVersionTable.FindData(pathPacking) != null)
        {
            filename = pathPacking;
        }
                                                                       

        iDownload_AssetBundle iDown = DownloadTable[filename];

        if (iDown == null)
        {
            Debug.LogError("[GoFrameWork] Faild Pointer iDownloadMaster:_Cut");
            yield break;
        }

        // Packed bundles are never cut one at a time, and their entry stays in the table, unless
        // their download failed.
        if (iDown.UsingPacking && iDown.m_eStateDownload != iDownload_AssetBundle.STATE.DOWNLOAD_FAILED) yield break;


        // Removed before the destroy, so a new request for this file creates a fresh entry. That
        // download then waits in AddDownloadTable until IsCuttingComplete is true again.
        DownloadTable.Remove(filename);

        IsCuttingComplete = false;
                
        StartCoroutine(iDown.DestroyObject());
        // Polled every iUtil.yieldTime until the entry reports DESTROY_COMPLETE.
        while (iDown.m_eStateDownload != iDownload_AssetBundle.STATE.DESTROY_COMPLETE)
        {
            yield return new WaitForSeconds(iUtil.yieldTime);
        }

        IsCuttingComplete = true;               
    }        
    //------------------------------------------------------------------
    public void Add(GameObject caller, string filename, iDownload_AssetBundle.CALLBACK OnCompleteDownload, object callback)
    {
        StartCoroutine(AddDownloadTable(caller, filename, OnCompleteDownload, callback));
    }
    /// <summary>
    /// Queues filename, or joins an existing entry. For an existing entry, OnCompleteDownload is
    /// called with that entry and callback once it stops downloading. A new entry is handed both,
    /// for the entry itself to call.
    /// </summary>
    IEnumerator AddDownloadTable(GameObject caller, string filename, iDownload_AssetBundle.CALLBACK OnCompleteDownload, object callback)
    {
        if (DownloadTable == null || WWWPATH.Instance == null)
        {
            Debug.LogError("[GoFrameWork] Failed Pointer");
            yield break;
        }

        filename = filename.ToLower();

        //같은 파일을 다운로드 받는경우가 있다..이럴때 신공이 펼쳐진다..ㅋ
        iDownload_AssetBundle iDown = GetDownloadTable(filename);
        if (iDown != null)
        {
            while (iDown.IsDownloading())
            {
                yield return null;
            }

            if (OnCompleteDownload != null)
            {
                OnCompleteDownload(iDown, callback);
            }
            yield break;
        }

        bool UsingPacking = false;

        string pathPacking = ConvertPackingPath(filename);
        AssetBundleVersionData BundleData = assetsVersionTable.FindData(pathPacking);
        // For example, if the version table holds "maps_scene", the request
        // "maps_scene/scene-a1.xml" is keyed and downloaded as the packed bundle "maps_scene".
        if (BundleData != null)
        {
            filename = pathPacking;
            UsingPacking = true;
        }
        else
        {
            BundleData = assetsVersionTable.FindData(filename);
        }

        if (BundleData == null)
        {
            Debug.LogError("[GoFrameWork] Not Find Data AssetsVersionTable:" + filename);
            // Debug.Break pauses the editor so that a missing version entry is noticed.
            Debug.Break();
            yield break;
        }

        

        //씬이름 / 파일이름
        string callerRootSceneName = string.Empty;
        string strName = string.Empty;

        if (caller != null)
        {
            callerRootSceneName = iSceneMaster.FindRootSceneName(caller.transform);
            // CutInBundlesScene matches on this scene prefix.
            strName += "(" + callerRootSceneName + ")";
        }
        else
        {
            strName += ">>";
        }

        strName += filename;

        GameObject go = new GameObject(strName);
        // CutInBundlesScene can only find entries that are parented under this object.
        go.transform.parent = transform;




        //iDownload_AssetBundle ------------------------------------
        iDown = go.AddComponent ("iDownload_AssetBundle") as iDownload_AssetBundle;
        iDown.UsingPacking = UsingPacking;
        // The progress flag is captured when the file is queued, so only files queued between
        // BeginProgress and EndProgress count toward the front bar.
        iDown.ActiveProgress = bActiveProgress;
        iDown.RootSceneName = callerRootSceneName;
        iDown.OnCompleteDownload = OnCompleteDownload;

        iDown.callback = callback;
		
		
        // Registered before any yield, so Load and repeat Add calls see the entry at once and wait
        // on it instead of downloading twice.
        DownloadTable.Add (filename, iDown);


        
        while (!IsDownloadComplete)
        {
            yield return new WaitForSeconds(iUtil.yieldTime);
        }
        // The lock is taken right after the wait, with no yield in between.
        IsDownloadComplete = false;

        while (!IsCuttingComplete)
        {
            yield return new WaitForSeconds(iUtil.yieldTime);
        }

        // The download itself does not start while a progress section is open.
        while (bActiveProgress)
        {
            yield return new WaitForSeconds(iUtil.yieldTime);
        }
        
        // Waits for BackgroundDownload to finish or give up on this same file, and logs a warning
        // on each check.
        if(!string.IsNullOrEmpty(CurBackgroundLoading_FileName) && CurBackgroundLoading_FileName == filename)
        {
            while (CurBackgroundLoading_FileName == filename)
            {
                Debug.LogWarning("[GoFrameWork] Same Download BackgroundLoading:" + CurBackgroundLoading_FileName + "==" + filename);

                yield return new WaitForSeconds(iUtil.yieldTime);
            }
        }
        


        //==========================================================
        if (!BundleData.ftp)
        {
            if (File.Exists(WWWPATH.Instance.PATH_STREAM))
            {
                Debug.LogError("Not Find File Path:" + WWWPATH.Instance.PATH_STREAM);
                IsDownloadComplete = true;
                yield break;
            }

            iDown.download(WWWPATH.Instance.PATH_STREAM, filename, false);
            go.name += "[STREAM]";
        }
        else
        {
            iDown.download(WWWPATH.Instance.PATH_FTP, filename, WWWPATH.Instance.CACHE);
            go.name += "[FTP]";

            if (WWWPATH.Instance.CACHE)
            {
                go.name += "[CACHE]";
            }
        }
        //==========================================================

        while( iDown.IsDownloading() )
        {
            yield return new WaitForSeconds(iUtil.yieldTime);
        }

        // The lock is released whether the download succeeded or failed.
        IsDownloadComplete = true;



        if (iDown.m_eStateDownload == iDownload_AssetBundle.STATE.DOWNLOAD_FAILED)
        {
            if (!string.IsNullOrEmpty(iDown.RootSceneName))
            {
                string ErrorLog = "[GoFrameWork] Can not Download into Scene Bundle:" + iDown.RootSceneName + "->" + iDown.GetFileName();
                Debug.LogError(ErrorLog);
            }
            else
            {
                string ErrorLog = "[GoFrameWork] Can not Download to File:" + iDown.GetFileName();
                Debug.LogError(ErrorLog);
            }
            
            // Cut also removes a packed entry here, because its state is DOWNLOAD_FAILED, and the
            // flag brings up the quit button.
            Cut(filename);
            IsFailedDownloadFile = true;
        }
    }
    //------------------------------------------------------------------
    public WWW WWWLoad(string path, string fileName, bool bCache)
    {
        // With caching, the file's version number from the version table is the cache version, so
        // a changed number makes Unity fetch the file again. This returns null when the file has
        // no version entry.
        if (bCache)
        {
            AssetBundleVersionData data = assetsVersionTable.FindData(fileName);
            if (data == null)
            {
                Debug.LogError("[GoFrameWork] Not Find AssetsVersionTable:" + fileName);
                return null;
            }

            return WWW.LoadFromCacheOrDownload(path, data.Version);
        }

        return new WWW(path);
    }
    //------------------------------------------------------------------
    void LateUpdate()
    {
        // Unity's overloaded comparison makes this true once the component has been destroyed.
        if (this == null) { return; }

        UpdateActiveProgress();              
    }


    void ResultDownloadTable(PreDownloadXMLState state)
    {
        preDownloadXMLAll = state;
    }

    void OnGUI()
    {
        // -1 means no bar.
        if (fAccumProgress_Front >= 0f)
        {
            OnGUIProgress(fAccumProgress_Front);
            OnGUIDownloadFileInfo();
        }

        // The background bar is drawn at the same position after the front bar, so it covers the
        // front bar when both are active.
        if (fAccumProgress_Background >= 0f)
        {
            OnGUIProgress(fAccumProgress_Background);
        }

        if (IsFailedDownloadFile)
        {
            OnGUIQuitApplication();
        }
    }

    void OnGUIDownloadFileInfo()
    {
        //DownloadFile Info...
        GUI.color = Color.white;
        // The file name label sits 30 units above the bar.
        GUI.Label(new Rect(Progress_Pos.x, Progress_Pos.y - 30, Progress_Size.x, 30),
        "Download to .. " + CurDownloadFileName);
    }

    public void OnGUIQuitApplication()
    {
        GUI.color = Color.red;
        if (GUI.Button(new Rect(Progress_Pos.x, Progress_Pos.y - 20, Progress_Size.x, 50), "Click to Quit Application..."))
        {
            Application.Quit();
        }
        GUI.color = Color.white;
    }

    void OnGUIProgress(float fBarValue)
    {
        // The outer group clips to the bar and the empty texture fills it. An inner group
        // Progress_Size.x * fBarValue wide then clips the full texture: at 0.25 and width 440, 110
        // units are filled.
        GUI.BeginGroup(new Rect(Progress_Pos.x, Progress_Pos.y, Progress_Size.x, Progress_Size.y));

        GUI.DrawTexture(new Rect(0, 0, Progress_Size.x, Progress_Size.y), Progress_EmptyTex);
        GUI.BeginGroup(new Rect(0, 0, Progress_Size.x * fBarValue, Progress_Size.y));
        GUI.color = Color.white;
        GUI.DrawTexture(new Rect(0, 0, Progress_Size.x, Progress_Size.y), Progress_FullTex);

        GUI.EndGroup();
        GUI.EndGroup();

    }
    //..................................

    public IEnumerator BackgroundDownload(string[] exclude)
    {
        // preDownloadXMLAll is written by the callback that Start passes to PreDownloadXML.
        while (preDownloadXMLAll != PreDownloadXMLState.COMPLETE) 
        {
            yield return null;
        }

        if (!IsCleanAssetsVersionTable) 
        {
            yield break; 
        }

        CurBackgroundLoading_FileName = string.Empty;


        var allAssetData = new List<AssetBundleVersionData>();
        assetsVersionTable.FindAllData(ref allAssetData, exclude, true);


        int CountDownloading = allAssetData.Count;
        int CountDownloaded = 0;

        // Returning here keeps fAccumProgress_Background at -1, and it also keeps the division by
        // CountDownloading below from seeing zero.
        if (CountDownloading <= 0)
        {
            Debug.LogError("[GoFrameWork] Out of Bound CountDownloading:" + CountDownloading);
            yield break;
        }

        fAccumProgress_Background = 0f;

        Debug.LogWarning("[GoFrameWork] Start BackgroundDownload:" + CountDownloading);

        foreach (AssetBundleVersionData data in allAssetData)
        {
            // Each file gets up to RetryDownloadCount attempts. A file already in DownloadTable
            // counts as done and is not downloaded again.
            int RetryCount = RetryDownloadCount;

            while (RetryCount != 0)
            {
                string key = data.FileName;            

                if(GetDownloadTable(key) != null)
                {
                    CountDownloaded++;
                    break;
                }

                string path = iDownload_AssetBundle.EscapePath(WWWPATH.Instance.PATH_FTP, key);


                while (!Caching.ready)
                {
                    yield return null;
                }

                WWW www = WWWLoad(path, key, WWWPATH.Instance.CACHE);
                // While this holds the key, AddDownloadTable waits instead of fetching the same
                // file in the foreground.
                CurBackgroundLoading_FileName = key;


                float wwwTimer = 0f;
                float oldProgress = 0f;


                // To detect a stall, wwwTimer adds frame time while progress stays the same and
                // resets when it moves. After more than 10 seconds without change, the request is
                // dropped and counts as a failed attempt.
                while (!www.isDone)
                {
                    // For example, 3 of 8 files done and the current one at 0.5 gives (3 + 0.5) /
                    // 8 = 0.4375.
                    fAccumProgress_Background = (CountDownloaded + www.progress) / CountDownloading;

                    if (wwwTimer > 10f) 
                    {
                        Debug.LogError("Disconnect Networkd or Change Networkd (Wi-fi,3G):" + path);                        
                        www.Dispose();
                        www = null; 
                        break;
                    }
                    
                    if(oldProgress == www.progress)
                    {
                        wwwTimer += Time.deltaTime;
                    }
                    else
                    {
                        wwwTimer = 0f;
                    }
                    oldProgress = www.progress;
                    
                    yield return null;
                }

                if (www != null && www.error == null)
                {
                    CurBackgroundLoading_FileName = string.Empty;

                    Debug.Log("[GoFrameWork] Complete BackgroundDownload:" + key);                  
                    CountDownloaded++;
                    // Shows full until the next file's loop recomputes it.
                    fAccumProgress_Background = 1.0f;                                                            

                    www.Dispose();
                    www = null;
                    break;
                }


                // After a failure CurBackgroundLoading_FileName still holds the key, so a
                // foreground request for this file keeps waiting through the retries.
                yield return new WaitForSeconds(1f);

                RetryCount--;

                // After the last attempt the file is skipped and the loop moves on to the next
                // one.
                if (RetryCount > 0)
                {
                    Debug.LogWarning("[GoFrameWork] Retry BackgroundDownload:" + key + ":" + path);
                    if (www != null) www.Dispose();
                }
                else
                {
                    if (www != null)
                    {
                        Debug.LogError("[GoFrameWork] Failed BackgroundDownload:" + www.error);
                        www.Dispose();
                    }
                    else
                    {
                        Debug.LogError("[GoFrameWork] Failed BackgroundDownload:" + path);
                    }                           

                    break;
                }
            }
        }


        CurBackgroundLoading_FileName = string.Empty;
        fAccumProgress_Background = -1f;
        Debug.LogWarning("[GoFrameWork] End BackgroundDownload");
    }


    void UpdateActiveProgress()
    {
        // Recomputed on every LateUpdate. The first pass counts entries flagged ActiveProgress,
        // and with none the front value stays -1 so no bar is drawn.
        if (DownloadTable == null) { return; }

        // A value of -1 means there is no foreground progress to show, and BackgroundDownload uses
        // the same convention for the background bar.
        fAccumProgress_Front = -1f;
        int countActiveProgress = 0;
        int count = 0;


        foreach (string key in DownloadTable.Keys)
        {
            iDownload_AssetBundle iDown = DownloadTable[key];

            if (iDown != null && iDown.ActiveProgress)
            {
                countActiveProgress++;
            }
        }

        if (countActiveProgress == 0) { return; }

        fAccumProgress_Front = 0f;


        foreach (string key in DownloadTable.Keys)
        {
            iDownload_AssetBundle iDown = DownloadTable[key];

            if (iDown != null && iDown.ActiveProgress)
            {
                // Overwritten for each flagged entry, so the result comes from the last one in
                // table order plus the count before it. For example, three flagged entries with
                // the last at 0.5 give (2 + 0.5) / 3 ≈ 0.83.
                fAccumProgress_Front = (count + iDown.PROGRESS) / countActiveProgress;

                count++;

                if(iDown.m_eStateDownload == iDownload_AssetBundle.STATE.DOWNLOAD_COMPLETE)
                {
                    // Finished entries drop their flag, so from the next frame they leave the
                    // count and the bar is rescaled over the entries that remain.
                    iDown.ActiveProgress = false;
                }
            }
        }
    }
    //..................................
    static bool IsRun = false;
    /// <summary>
    /// The static IsRun flag makes calls run one after another: a second call waits until the first
    /// clears it, and every exit clears it.
    /// </summary>
    public static IEnumerator PreDownloadXML(GameObject go, fpResultDownloadTable callback, bool bCheckNetwork)
    {
        while (IsRun) { yield return null; }

        IsRun = true;

        // Only active XML_Hader children that use predownload and are not already COMPLETE are
        // loaded, one after another.
        XML_Hader[] haders = go.GetComponentsInChildren<XML_Hader>();
        foreach (XML_Hader hader in haders)
        {
            if (!iUtil.GetActive(hader.gameObject)) { continue; }
            if (!hader.UsingPredownload) { continue; }
            if (hader.DownloadState == XML_Hader.DWONLOAD_STATE.COMPLETE) { continue; }


            //ReDownload.................
            for (int i = 0; i < RetryDownloadCount; ++i)
            {
                hader.LoadTable();

                while(hader.DownloadState == XML_Hader.DWONLOAD_STATE.READY)
                {
                    yield return null;
                }

                while (hader.DownloadState == XML_Hader.DWONLOAD_STATE.PAUSE)
                {
                    yield return null;
                }


                if (hader.DownloadState == XML_Hader.DWONLOAD_STATE.COMPLETE) { break; }

                // An ERROR state ends the whole run at once with no retry. Any other unfinished
                // state leads to another attempt after a one-second wait and a RETRY callback.
                if (hader.DownloadState == XML_Hader.DWONLOAD_STATE.ERROR)
                {
                    IsFailedDownloadFile = true;
                    IsRun = false;
                    callback(PreDownloadXMLState.ERROR);
                    yield break;
                }

                // With RetryDownloadCount at 10, the tenth unfinished attempt reports ERROR
                // instead of retrying.
                if(i >= RetryDownloadCount - 1)
                {
                    IsFailedDownloadFile = true;
                    IsRun = false;
                    callback(PreDownloadXMLState.ERROR);
                    yield break;
                }

                yield return new WaitForSeconds(1f);

                callback(PreDownloadXMLState.RETRY);
            }
        }


        // With bCheckNetwork set, COMPLETE is held back until iNetworkCommon reports a connection.
        // Start passes false.
        if (bCheckNetwork)
        {
            while (!iNetworkCommon.IsConnected())
            {
                yield return new WaitForSeconds(iUtil.yieldTime);
            }
        }

        callback(PreDownloadXMLState.COMPLETE);

        IsRun = false;
    }

        
    #endregion
        
}

// Stand-in for Unity's runtime services (Debug, Time, Input, Application, PlayerPrefs, Resources,
// WWW, Caching, AssetBundle, AsyncOperation): not Unity, only what the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum LogType { Error, Warning, Log }

    public static class Debug
    {
        /// <summary>Every log line, for the host and the tests.</summary>
        public static event Action<LogType, string> Logged;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine("[" + type + "] " + text);
            Logged?.Invoke(type, text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        /// <summary>
        /// Here Break only writes a log line; Unity's Debug.Break pauses the editor.
        /// </summary>
        public static void Break() { Write(LogType.Log, "Debug.Break"); }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get { return Engine.time; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public enum KeyCode { None, Backspace, Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        /// <summary>The host presses a key for the next frame.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
    }

    public enum RuntimePlatform { Android }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath = string.Empty;
        public static string persistentDataPath = string.Empty;
        public static string streamingAssetsPath = string.Empty;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
        public static void Quit() { Engine.Quit(); }
        public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return Engine.LoadLevel(name, true) ? new AsyncOperation() : null;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation is finished at once here, with progress at 1; Unity's report real
        /// loading progress.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, a key=value line each.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> cache;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Prefs()
        {
            if (cache != null) return cache;
            cache = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) cache[line.Substring(0, i)] = line.Substring(i + 1);
                }
            return cache;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs().TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetString(string key, string value)
        {
            Prefs()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, cache.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            return Engine.resources.TryGetValue(path, out Object o) && type.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// Frees nothing in this stub, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        /// <summary>
        /// Clears only the in-memory WWW cache and always returns true; Unity deletes cached files
        /// on disk.
        /// </summary>
        public static bool CleanCache() { WWW.cache.Clear(); return true; }
    }

    public class AssetBundle : Object
    {
        internal Dictionary<string, Object> assets;
        public Object Load(string assetName, Type type)
        {
            return assets != null && assets.TryGetValue(assetName, out Object o) && type.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// The argument is ignored: only the asset table is dropped, and no loaded object is
        /// destroyed.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { assets = null; }
    }

    /// <summary>A local path or file:// URL is read from disk at once; http(s) goes over the network.</summary>
    public class WWW : IDisposable
    {
        internal static Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
        static readonly HttpClient http = new HttpClient();
        readonly string url;
        byte[] data;
        string fail;
        Task<byte[]> request;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://")) { request = http.GetByteArrayAsync(url); return; }
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try { data = File.ReadAllBytes(path); }
            catch (Exception e) { fail = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + path : e.Message; }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string key = url + "#" + version;
            if (cache.TryGetValue(key, out byte[] bytes)) return new WWW(url, bytes);
            var www = new WWW(url);
            if (www.isDone && www.error == null) cache[key] = www.data;
            return www;
        }
        WWW(string url, byte[] bytes) { this.url = url; data = bytes; }

        void Finish()
        {
            if (request == null || !request.IsCompleted) return;
            if (request.IsFaulted) fail = request.Exception.InnerException.Message; else data = request.Result;
            request = null;
        }
        public bool isDone { get { Finish(); return request == null; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { Finish(); return fail; } }
        public byte[] bytes { get { Finish(); return data; } }
        public string text { get { return bytes == null ? string.Empty : System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        /// <summary>The assets the host registered for the bundle this URL names.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (error != null || data == null) return null;
                string path = url.Replace('\\', '/');
                var entry = Engine.bundles.FirstOrDefault(b => path.EndsWith("/" + b.Key) || path == b.Key);
                return new AssetBundle { name = Path.GetFileName(path), assets = entry.Value ?? new Dictionary<string, Object>() };
            }
        }
        /// <summary>
        /// Does nothing here; Unity's Dispose aborts the request and frees it.
        /// </summary>
        public void Dispose() { }
    }
}

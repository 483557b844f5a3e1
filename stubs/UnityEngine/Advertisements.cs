// Stand-in for the Unity Ads service (UnityEngine.Advertisements): not the service. No ad is
// shown: Show logs and reports Finished; an ad is ready once Initialize was called.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;
        public static void Initialize(string appId, bool testMode)
        {
            initialized = true;
            Debug.Log("[Ads] Unity Ads initialized");
        }
        public static bool isReady() { return initialized; }
        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("[Ads] Unity Ads show");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}

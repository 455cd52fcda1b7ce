// A plain stand-in for the Unity Ads service: it shows nothing, it logs and counts each ad it is asked to show.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static bool s_Initialized;

        public enum DebugLevel
        {
            None,
            Debug,
        }

        public static bool isSupported { get { return true; } }
        public static DebugLevel debugLevel { get; set; }

        public static void Initialize(string appId, bool testMode) { s_Initialized = true; }
        public static bool IsReady() { return s_Initialized; }

        public static void Show()
        {
            Engine.AdsShown++;
            UnityEngine.Debug.Log("Ad shown");
        }
    }
}

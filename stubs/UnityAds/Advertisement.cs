// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialized while its no-fill switch
// is off; Show calls the result callback with Finished. Nothing is shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Host side: no ad to give.</summary>
        public static bool noFill;
        /// <summary>The placements shown, in order.</summary>
        public static readonly System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) => isInitialized = true;

        public static bool IsReady() => isInitialized && !noFill;
        public static bool IsReady(string placementId) => IsReady();

        public static void Show(string placementId, ShowOptions options)
        {
            shown.Add(placementId);
            Debug.Log("Unity Ads shown: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }

        internal static void Clear()
        {
            noFill = false;
            isInitialized = false;
            shown.Clear();
        }
    }
}

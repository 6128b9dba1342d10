// Stands in for the Unity Ads SDK (UnityEngine.Advertisements): always ready; a shown video reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// Show reports Finished before returning; the real SDK reports once the ad closes.
    /// </summary>
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("Ads: video ads initialised");
        }

        public static bool IsReady() { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Ads: video shown");
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }
    }
}

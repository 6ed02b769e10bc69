// Stand-in for UnityEngine.Advertisements (legacy Unity Ads service): every ad is ready and plays to the end.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult {
        Finished = 2
    }

    public class ShowOptions {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        public static bool IsReady(string placementId) { return true; }

        /// <summary>
        /// Reports Finished at once, unlike Unity Ads, which first shows the ad.
        /// </summary>
        public static void Show(string placementId, ShowOptions options) {
            Debug.Log("Advertisement shown: " + placementId);
            if (options != null && options.resultCallback != null) {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}

// Stand-in for Unity Ads (UnityEngine.Advertisements): ad service, plain; shows nothing and reports a set result.
using System;

namespace UnityEngine.Advertisements
{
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
        // The result every later Show reports.
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Debug.Log("[Ads] initialised for game " + gameId);
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        /// <summary>
        /// The placement is ignored, so every placement counts as ready once Initialize ran; Unity
        /// Ads reports readiness per placement.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            string placement = string.IsNullOrEmpty(placementId) ? "video" : placementId;
            Debug.Log("[Ads] showing " + placement);

            ShowResult result = NextResult;
            Action<ShowResult> callback = showOptions != null ? showOptions.resultCallback : null;
            if (callback == null)
            {
                return;
            }
            EngineLoop.NextFrame(() => callback(result));
        }
    }
}

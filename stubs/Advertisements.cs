// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad service that is not rebuilt: no ad is
// fetched or played. Once initialized an ad is always ready, and Show prints the placement and
// answers at once with the result held in Advertisement.result: Finished, unless a test sets another.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static ShowResult result = ShowResult.Finished;

        internal static void Reset()
        {
            initialized = false;
            result = ShowResult.Finished;
        }

        public static void Initialize(string _gameId)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized;
        }

        public static void Show(string _placementId, ShowOptions _showOptions)
        {
            Debug.Log("ad " + _placementId + ": " + result);
            _showOptions.resultCallback(result);
        }
    }
}

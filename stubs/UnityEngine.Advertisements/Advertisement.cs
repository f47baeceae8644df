// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements), not the real SDK: ready after Initialize
// (unless the environment variable GAME_UNITYADS_NO_FILL is "1"), and Show records the video and reports Finished.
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
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady()
        {
            return initialized && Environment.GetEnvironmentVariable("GAME_UNITYADS_NO_FILL") != "1";
        }

        public static void Show(ShowOptions options)
        {
            ShowResult result;
            if (IsReady())
            {
                Engine.Record("ad: unity ads video shown");
                result = ShowResult.Finished;
            }
            else
            {
                Engine.Record("ad: unity ads video not shown (no fill)");
                result = ShowResult.Failed;
            }
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}

// Stand-in for the Unity Ads plugin (an ad service: not rebuilt). Ads are ready once it is started
// with a game ID; a show prints and reports the result. Unity Ads fetches its next ad by itself.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public class MetaData
    {
        readonly string category;
        string values = string.Empty;

        public MetaData(string category) { this.category = category; }

        public void Set(string key, string value) { values += " " + key + "=" + value; }

        public override string ToString() { return category + values; }
    }

    public static class Advertisement
    {
        static string gameID;

        public static bool isSupported { get { return true; } }

        public static void SetMetaData(MetaData metaData) { Debug.Log("UnityAds: meta data " + metaData); }

        public static void Initialize(string gameId)
        {
            gameID = gameId;
            Debug.Log(string.IsNullOrEmpty(gameId) ? "UnityAds: no game ID, not started" : "UnityAds: started with game ID " + gameId);
        }

        public static bool IsReady() { return !string.IsNullOrEmpty(gameID); }

        public static bool IsReady(string placementId) { return IsReady() && !string.IsNullOrEmpty(placementId); }

        public static void Show() { Show("video", null); }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            if (result == ShowResult.Finished) Debug.Log("UnityAds: showed " + placementId);
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }
    }
}

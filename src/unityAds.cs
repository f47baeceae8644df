/*
 * Wraps Unity Ads video display, initializing with the Android id in test mode on Start and again
 * after each ad ends, and reports state through the optional adNotShow, adShow and adClose
 * callbacks.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System;

[System.Serializable]
public class unityAds : MonoBehaviour
{
    [SerializeField]
    private string androidId;
    [SerializeField]
    private string IOSId;

    public Action adNotShow;
    public Action adShow;
    public Action adClose;

    private void Start()
    {
        ini();
    }

    private void ini()
    {
        Advertisement.Initialize(androidId, true);
    }

    // Implement a function for showing a regular video ad:
    public bool ShowDefaultAd()
    {
        // A false result lets GlobalController fall back to its own interstitial; adNotShow fires
        // before returning.
        if (!Advertisement.IsReady())
        {
            if (adNotShow != null)
                adNotShow();
            return false;
        }

        if (adShow != null)
            adShow();
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show(options);
        return true;
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
        // Initialization is repeated after every result, Finished, Skipped or Failed, before
        // adClose is raised.
        ini();
        if (adClose != null)
            adClose();
    }
}

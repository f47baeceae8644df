// Stand-in for the Google Mobile Ads (AdMob) SDK, not the real SDK: banners and interstitials load a blank ad
// at once (or fail with "No fill" when the environment variable GAME_ADMOB_NO_FILL is "1"); Show is recorded
// and an interstitial closes at once; a destroyed one loads no more. AdFailedToLoadEventArgs and AdapterStatus
// are the plug-in files in src/.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdapterState { NotReady, Ready }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height) { Width = width; Height = height; }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    static class AdFill
    {
        internal static bool NoFill { get { return Environment.GetEnvironmentVariable("GAME_ADMOB_NO_FILL") == "1"; } }
    }

    public class BannerView
    {
        readonly string adUnitId;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (AdFill.NoFill)
            {
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
            else if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { Engine.Record("ad: admob banner shown"); }
        public void Hide() { Engine.Record("ad: admob banner hidden"); }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            if (destroyed) return;
            if (AdFill.NoFill)
            {
                loaded = false;
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
            else
            {
                loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>Shows the loaded ad, which the player closes at once.</summary>
        public void Show()
        {
            if (!loaded) return;
            Engine.Record("ad: admob interstitial shown");
            loaded = false;
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        /// <summary>Frees the ad: it loads no more, so the game makes a new one.</summary>
        public void Destroy() { loaded = false; destroyed = true; }
    }
}

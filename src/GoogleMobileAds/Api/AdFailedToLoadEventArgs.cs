using System;

namespace GoogleMobileAds.Api
{
    // Defines the event arguments for when the Ad fails to load an ad.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        // Message describes the error code when the Ad failed to load.
        public string Message { get; set; }
    }
}

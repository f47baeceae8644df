/*
 * Event arguments holding a settable error message for ad errors.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}

/*
 * Event arguments that carry a text message about an ad that failed to load.
 */
using GoogleMobileAds.Api;
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}

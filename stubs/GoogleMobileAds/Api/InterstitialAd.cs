// Stand-in for the ad network SDK's interstitial ad and ad request: only what src/ calls. There is
// no ad network here, so every load fails with AdFailedToLoadEventArgs and no ad is ever loaded.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) { }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            if (OnAdFailedToLoad != null)
                OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad network is reachable here" });
        }

        public bool IsLoaded() { return false; }

        public void Show() { }
    }
}

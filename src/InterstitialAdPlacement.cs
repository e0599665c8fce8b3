using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Asks the ad network for one interstitial when it wakes. Each placement (InterstitialAdForPlay,
/// InterstitialAdForRestart) keeps its own static instance, set in Awake as GameController does.
/// </summary>
public abstract class InterstitialAdPlacement<T> : MonoBehaviour where T : InterstitialAdPlacement<T>
{
    public static T instance;

    [SerializeField]
    private string AdUnitId;
    private InterstitialAd interstitial;

    private void Awake()
    {
        if (instance == null)
        {
            instance = (T)this;
        }

        interstitial = new InterstitialAd(AdUnitId);
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Interstitial failed to load: " + args.Message);
    }

    public void ShowInterstitial(int index)
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
}

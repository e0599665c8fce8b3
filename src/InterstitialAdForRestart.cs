/// <summary>
/// The interstitial shown before a level is replayed.
/// </summary>
public class InterstitialAdForRestart : InterstitialAdPlacement<InterstitialAdForRestart>
{
}

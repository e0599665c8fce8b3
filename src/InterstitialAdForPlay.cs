/// <summary>
/// The interstitial shown before play, from the menu.
/// </summary>
public class InterstitialAdForPlay : InterstitialAdPlacement<InterstitialAdForPlay>
{
}

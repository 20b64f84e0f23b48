// Stand-in for the game's AdMob wrapper (Google Mobile Ads): no ad network is reached; the interstitial is ready once created and is shown and closed at once.
using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMob
{
    public bool bannerVisible;

    public bool isLoaded { get; private set; }

    public void CreateInterstitialAd()
    {
        isLoaded = true;
        Debug.Log("AdMob: interstitial created and loaded");
    }

    // AdPosition lives in the game assembly (src/GoogleMobileAds), so the stand-in takes it as an Enum.
    public void ShowBanner(Enum position, AdSize size)
    {
        bannerVisible = true;
        Debug.Log("AdMob: banner shown at " + position + " (" + size.Width + "x" + size.Height + ")");
    }

    public void HideBanner()
    {
        bannerVisible = false;
        Debug.Log("AdMob: banner hidden");
    }

    public void ShowAd()
    {
        Debug.Log("AdMob: interstitial shown and closed");
        // The plugin reports back as native plugins do, by a message to the scripts that handle it.
        Engine.SendToAll("OnAdShown");
    }

    public IEnumerator WaitForClose()
    {
        yield break;
    }
}

// A plain stand-in for the ad plug-in: an ad service is not rebuilt, so this only prints that an ad was asked for.
using UnityEngine;

public class AdmobAd
{
    static readonly AdmobAd instance = new AdmobAd();

    public static AdmobAd Instance() => instance;

    public void LoadInterstitialAd() => Engine.Log("interstitial ad asked for");
}

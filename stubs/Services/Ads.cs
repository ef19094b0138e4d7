// Stand-in for the ad SDKs: rewarded videos (always ready, watched to the end), interstitials and cross-promotion print what they show.
using System;
using UnityEngine;

public static class UnityAdsHelper
{
    public static bool IsReady(string zoneId)
    {
        return true;
    }

    public static void ShowAd(string zoneId, Action onFinished)
    {
        Debug.Log("Video ad shown: " + zoneId);
        onFinished();
    }
}

public class AdmobController
{
    static readonly AdmobController instance = new AdmobController();
    bool loaded;

    public static AdmobController Instance()
    {
        return instance;
    }

    public void LoadFullAd(Action onLoaded = null, Action onFailed = null)
    {
        loaded = true;
        Debug.Log("Interstitial loaded");
    }

    public void ShowFullAd()
    {
        if (loaded)
        {
            loaded = false;
            Debug.Log("Interstitial shown");
        }
    }
}

namespace VRTunnelRace.Ads
{
    public class CrossPromoManager
    {
        public static readonly CrossPromoManager instance = new CrossPromoManager();

        public void sendRequesGetAds()
        {
            Debug.Log("Cross-promotion ads requested");
        }

        public void ShowAds()
        {
            Debug.Log("Cross-promotion ads shown");
        }
    }
}

// Stand-in for the vendor's ad, in-app purchase and native SDK plug-in (headless .NET build).
// No ad is ever shown (ShowAd answers false), the network check calls back at once with
// netAvailable, and the native dialogs (alert, rate-us) are recorded, not shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AdType
{
    Banner_Ad = 0,
    Interstitial_Ad = 1,
    Video_Ad = 2,
    ONREINSTALL = 3
}

public class PluginManager : MonoBehaviour
{
    static PluginManager s_instance;

    public static bool netAvailable = true;

    // The SDK's ad events; the stand-in raises the close events on OnAdsCollapsed and never
    // shows an ad itself.
    public Action<AdType> OnAdsShowHandler;
    public Action<AdType> OnAdsRemoveHandler;
    public Action<AdType> OnAdsWillRemoveHandler;
    public Action OnInterstitialRewardAction;

    public int showBannerSceneIdx = 2;
    public bool isIap;
    public bool IsAdRemovedByIAP;

    public readonly AdsPlugin adsPlugin = new AdsPlugin();
    public readonly InternalSDK internalSDk = new InternalSDK();

    public static PluginManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                s_instance = go.AddComponent<PluginManager>();
                DontDestroyOnLoad(go);
            }
            return s_instance;
        }
    }

    public void AddNetworkCheckCallBack(Action<bool> callBack)
    {
        callBack(netAvailable);
    }

    public bool CheckScreenAdIsShowed()
    {
        return false;
    }

    // The SDK's message when an ad closes: {"ad_type":"<AdType>"}.
    void OnAdsCollapsed(string json)
    {
        string digits = json.Substring(json.IndexOf(':') + 1).Trim(' ', '"', '}');
        AdType type = (AdType)int.Parse(digits);
        OnAdsWillRemoveHandler?.Invoke(type);
        OnAdsRemoveHandler?.Invoke(type);
    }

    public class AdsPlugin
    {
        public bool ShowAd(int adType)
        {
            return false;
        }
    }

    public class InternalSDK
    {
        // The native dialogs asked for, in order.
        public readonly List<string> shown = new List<string>();

        public void popAlertDialog(string message)
        {
            shown.Add("alert: " + message);
        }

        public void rateUs()
        {
            shown.Add("rateUs");
        }
    }
}

// Stand-in for the AdMob plugin: there is no ad network, so an interstitial is asked for and never arrives.
using System;
using UnityEngine;

/// <summary>
/// A load is counted and nothing answers; a show has nothing loaded to show.
/// </summary>
public class AdmobAd
{
    private static AdmobAd instance;

    /// <summary>
    /// How many interstitial loads and shows the game asked for.
    /// </summary>
    public int interstitialLoadRequests;
    public int interstitialShowRequests;

    static AdmobAd()
    {
        Host.Reset += delegate { instance = null; };
    }

    public static AdmobAd Instance()
    {
        if (instance == null)
        {
            instance = new AdmobAd();
        }
        return instance;
    }

    public void LoadInterstitialAd(bool isHiddenOnLoad)
    {
        interstitialLoadRequests++;
    }

    public void ShowInterstitialAd()
    {
        interstitialShowRequests++;
    }
}

/// <summary>
/// The events the native side raises. NativeEvent is what that side calls; tests call it.
/// </summary>
public static class AdmobAdAgent
{
    public delegate void OnReceiveAd_Delegate();
    public delegate void OnFailedToReceiveAd_Delegate(string err);
    public delegate void OnPresentScreen_Delegate();
    public delegate void OnDismissScreen_Delegate();
    public delegate void OnLeaveApplication_Delegate();

    public delegate void OnReceiveAdInterstitial_Delegate();
    public delegate void OnFailedToReceiveAdInterstitial_Delegate(string err);
    public delegate void OnPresentScreenInterstitial_Delegate();
    public delegate void OnDismissScreenInterstitial_Delegate();
    public delegate void OnLeaveApplicationInterstitial_Delegate();

    public delegate void OnAdShown_Delegate();
    public delegate void OnAdHidden_Delegate();

    public static event OnReceiveAd_Delegate OnReceiveAd;
    public static event OnFailedToReceiveAd_Delegate OnFailedToReceiveAd;
    public static event OnPresentScreen_Delegate OnPresentScreen;
    public static event OnDismissScreen_Delegate OnDismissScreen;
    public static event OnLeaveApplication_Delegate OnLeaveApplication;

    public static event OnReceiveAdInterstitial_Delegate OnReceiveAdInterstitial;
    public static event OnFailedToReceiveAdInterstitial_Delegate OnFailedToReceiveAdInterstitial;
    public static event OnPresentScreenInterstitial_Delegate OnPresentScreenInterstitial;
    public static event OnDismissScreenInterstitial_Delegate OnDismissScreenInterstitial;
    public static event OnLeaveApplicationInterstitial_Delegate OnLeaveApplicationInterstitial;

    public static event OnAdShown_Delegate OnAdShown;
    public static event OnAdHidden_Delegate OnAdHidden;

    private static GameObject retained;

    static AdmobAdAgent()
    {
        Host.Reset += Clear;
    }

    private static void Clear()
    {
        retained = null;
        OnReceiveAd = null;
        OnFailedToReceiveAd = null;
        OnPresentScreen = null;
        OnDismissScreen = null;
        OnLeaveApplication = null;
        OnReceiveAdInterstitial = null;
        OnFailedToReceiveAdInterstitial = null;
        OnPresentScreenInterstitial = null;
        OnDismissScreenInterstitial = null;
        OnLeaveApplicationInterstitial = null;
        OnAdShown = null;
        OnAdHidden = null;
    }

    /// <summary>
    /// Keeps the first object across scene loads and destroys any later one. If the kept object
    /// is gone (destroyed, or a fresh world), the next one is kept in its place.
    /// </summary>
    public static void RetainGameObject(ref bool instanceFound, GameObject gameObject)
    {
        if (instanceFound && retained != null && retained != gameObject)
        {
            UnityEngine.Object.Destroy(gameObject);
            return;
        }
        instanceFound = true;
        retained = gameObject;
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Raises the event of that name at once, as the native side does. err is passed to the two
    /// failure events and ignored by the others.
    /// </summary>
    public static void NativeEvent(string eventName, string err)
    {
        switch (eventName)
        {
            case "OnReceiveAd": if (OnReceiveAd != null) OnReceiveAd(); break;
            case "OnFailedToReceiveAd": if (OnFailedToReceiveAd != null) OnFailedToReceiveAd(err); break;
            case "OnPresentScreen": if (OnPresentScreen != null) OnPresentScreen(); break;
            case "OnDismissScreen": if (OnDismissScreen != null) OnDismissScreen(); break;
            case "OnLeaveApplication": if (OnLeaveApplication != null) OnLeaveApplication(); break;
            case "OnReceiveAdInterstitial": if (OnReceiveAdInterstitial != null) OnReceiveAdInterstitial(); break;
            case "OnFailedToReceiveAdInterstitial": if (OnFailedToReceiveAdInterstitial != null) OnFailedToReceiveAdInterstitial(err); break;
            case "OnPresentScreenInterstitial": if (OnPresentScreenInterstitial != null) OnPresentScreenInterstitial(); break;
            case "OnDismissScreenInterstitial": if (OnDismissScreenInterstitial != null) OnDismissScreenInterstitial(); break;
            case "OnLeaveApplicationInterstitial": if (OnLeaveApplicationInterstitial != null) OnLeaveApplicationInterstitial(); break;
            case "OnAdShown": if (OnAdShown != null) OnAdShown(); break;
            case "OnAdHidden": if (OnAdHidden != null) OnAdHidden(); break;
            default: throw new ArgumentException("No AdMob event named " + eventName);
        }
    }
}

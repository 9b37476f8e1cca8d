using UnityEngine;

/// <summary>
/// Ad events arrive through static events on AdmobAdAgent. Only the interstitial present, dismiss
/// and leave events and OnAdShown send analytics hits.
/// </summary>
public class AdmobAdListener : MonoBehaviour
{
    /// <summary>
    /// Gates only the log lines. Analytics hits are sent whatever this is set to.
    /// </summary>
    public bool debug = true;

    /// <summary>
    /// Keep the Ad manager alive across multiple scenes
    /// </summary>
    private static bool _instanceFound = false;

    private void Awake()
    {
        AdmobAdAgent.RetainGameObject(ref _instanceFound, gameObject);

        //Load initial ad so the local values are defined and we can get some info without an ad being loaded
        AdmobAd.Instance();
    }

    /// <summary>
    /// The events are static and keep a reference to this object. Subscribing here and
    /// unsubscribing in OnDisable stops a disabled or destroyed listener from being called and
    /// stops repeated enables from adding duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        //Setup event delegates
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
        AdmobAdAgent.OnPresentScreen += OnPresentScreen;
        AdmobAdAgent.OnDismissScreen += OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;

        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;

        AdmobAdAgent.OnAdShown += OnAdShown;
        AdmobAdAgent.OnAdHidden += OnAdHidden;
    }

    /// <summary>
    /// Each += in OnEnable needs a matching -= here, or the handler stays attached to the static
    /// event.
    /// </summary>
    private void OnDisable()
    {
        //Clean Event Links
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
        AdmobAdAgent.OnPresentScreen -= OnPresentScreen;
        AdmobAdAgent.OnDismissScreen -= OnDismissScreen;
        AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;

        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;

        AdmobAdAgent.OnAdShown -= OnAdShown;
        AdmobAdAgent.OnAdHidden -= OnAdHidden;
    }

    #region OnBanner Ads
    /// <summary>
    /// Delegate for OnReceiveAd. Called when an ad request has successfully loaded.
    /// </summary>
    private void OnReceiveAd()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnReceiveAd() Fired.");
        }
    }

    /// <summary>
    /// Delegate for OnFailedToReceiveAd. Called when an ad request failed to load.
    /// </summary>
    private void OnFailedToReceiveAd(string err)
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + err);
        }
    }

    /// <summary> 
    /// Delegate for OnPresentScreen. Called when an ad opens an overlay that covers the screen.
    /// </summary>
    private void OnPresentScreen()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnPresentScreen() Fired.");
        }
    }

    /// <summary>
    /// Delegate for OnDismissScreen. Called when the user is about to return to the application
    /// after clicking on an ad.
    /// </summary>
    private void OnDismissScreen()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnDismissScreen() Fired.");
        }
    }

    /// <summary>
    /// Delegate for OnLeaveApplication. Called when a user has clicked an ad 
    /// and will be taken out of the application.
    /// </summary>
    private void OnLeaveApplication()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnLeaveApplication() Fired.");
        }
    }
    #endregion

    #region FullScreen Ads
    /// <summary>
    /// Delegate for OnReceiveAd. Called when an ad request has successfully loaded.
    /// </summary>
    private void OnReceiveAdInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnReceiveAdInterstitial() Fired.");
        }
    }

    /// <summary>
    /// Delegate for OnFailedToReceiveAd. Called when an ad request failed to load.
    /// </summary>
    private void OnFailedToReceiveAdInterstitial(string err)
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
        }
    }

    /// <summary> 
    /// Delegate for OnPresentScreen. Called when an ad opens an overlay that covers the screen.
    /// </summary>
    private void OnPresentScreenInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnPresentScreenInterstitial() Fired.");
        }
        //USE THIS TO TRACK ADVERTISEMENT TIMES
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("External Advertisement");
        // The screen name "AdShown" is also sent by OnAdShown under the other category string.
        Analytics.gua.addScreenName("AdShown");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }

    /// <summary>
    /// Delegate for OnDismissScreen. Called when the user is about to return to the application
    /// after clicking on an ad.
    /// </summary>
    private void OnDismissScreenInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnDismissScreenInterstitial() Fired.");
        }
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("External Advertisement");
        Analytics.gua.addScreenName("AdDismissed");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }

    /// <summary>
    /// Delegate for OnLeaveApplication. Called when a user has clicked an ad 
    /// and will be taken out of the application.
    /// </summary>
    private void OnLeaveApplicationInterstitial()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.");
        }
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        // This category string differs from the present and dismiss hits, so a change to one of
        // them does not change the others.
        Analytics.gua.addEventCategory("External Adverts");
        Analytics.gua.addScreenName("AdClicked");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }
    #endregion

    #region Banner Ad & Interstitial
    /// <summary>
    /// Delegate for AddonOnAdShown. This function is called when the ad is shown
    /// </summary>
    private void OnAdShown()
    {
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnAdShown() Fired.");
        }

        // A banner or interstitial show sends the same "AdShown" screen name as an interstitial
        // present, so both can report one display.
        Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
        Analytics.gua.addEventCategory("External Adverts");
        Analytics.gua.addScreenName("AdShown");
        Analytics.gua.addSessionControl(false);
        Analytics.gua.sendHit();
    }

    /// <summary>
    /// Delegate for AddonOnAdHidden. This function is called when the ad is hid
    /// </summary>
    private void OnAdHidden()
    {
        // Hiding an ad is logged only and sends no analytics hit.
        if (debug)
        {
            Debug.Log(GetType().ToString() + " - OnAdHidden() Fired.");
        }
    }
    #endregion
}

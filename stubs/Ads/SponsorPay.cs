// Stand-in for the SponsorPay (Fyber) plugin: there is no ad network, so no video offer is ever available.
using System;
using UnityEngine;

namespace SponsorPay
{
    public class SuccessfulCurrencyResponse
    {
        public double DeltaOfCoins { get; private set; }

        public SuccessfulCurrencyResponse(double deltaOfCoins)
        {
            DeltaOfCoins = deltaOfCoins;
        }
    }

    public class RequestError
    {
    }

    /// <summary>
    /// An offer request answers on the next frame that none is available, so StartBrandEngage has
    /// nothing to show. DeliverCurrency is what a rewarded video would do; tests call it.
    /// </summary>
    public class SponsorPayPlugin
    {
        public event Action<string> OnNativeExceptionReceived;
        public event Action<bool> OnBrandEngageRequestResponseReceived;
        public event Action<string> OnBrandEngageRequestErrorReceived;
        public event Action<string> OnBrandEngageResultReceived;
        public event Action<SuccessfulCurrencyResponse> OnSuccessfulCurrencyRequestReceived;
        public event Action<RequestError> OnDeltaOfCoinsRequestFailed;

        public void Start(string appId, string userId, string securityToken)
        {
        }

        public void RequestBrandEngageOffers(string currencyName, bool queryVCS)
        {
            Host.Post(delegate
            {
                if (OnBrandEngageRequestResponseReceived != null)
                {
                    OnBrandEngageRequestResponseReceived(false);
                }
            });
        }

        public void StartBrandEngage()
        {
            Debug.Log("SponsorPay: no offer to show");
        }

        public void DeliverCurrency(double deltaOfCoins)
        {
            if (OnSuccessfulCurrencyRequestReceived != null)
            {
                OnSuccessfulCurrencyRequestReceived(new SuccessfulCurrencyResponse(deltaOfCoins));
            }
        }
    }
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
    private static SponsorPay.SponsorPayPlugin pluginInstance;

    static SponsorPayPluginMonoBehaviour()
    {
        Host.Reset += delegate { pluginInstance = null; };
    }

    public static SponsorPay.SponsorPayPlugin PluginInstance
    {
        get
        {
            if (pluginInstance == null)
            {
                pluginInstance = new SponsorPay.SponsorPayPlugin();
            }
            return pluginInstance;
        }
    }
}

/*
 * Runs the top bar, which shows the player's name, coin balance and level. It publishes the name,
 * avatar and level through Photon and runs a rewarded video flow through the SponsorPay plugin.
 * Start initialises Unibiller if needed, attaches the plugin callbacks and requests offers. A
 * positive offers response marks an ad as ready, EarnCoins plays it, and a currency response
 * credits the coins and refreshes the bar. OpenChangeName is the one refresh path, used by Awake,
 * Start, the reward handler and SetNewName.
 */
using UnityEngine;
using System.Collections;

public class BlueBarThing : MonoBehaviour
{
    public UILabel name;
    public static int playerAvatar;

    public UILabel coins;
    public UILabel level;
    public static bool adsDisabled;
    /// <summary>
    /// Only a positive offers response sets this. Native errors and a paid reward clear it, so
    /// EarnCoins does nothing until new offers arrive.
    /// </summary>
    bool adReady;
    public static string playerName = string.Empty;

    public SponsorPay.SponsorPayPlugin sponsorPayPlugin;
    public GameObject errorWindow;
    public string appID = string.Empty;
    public string securityToken = string.Empty;

    void Awake()
    {
        // Refreshes on Awake and again in Start, after billing setup.
        OpenChangeName();
    }
    void Start()
    {
        if (!Unibiller.Initialised)
        {
            Unibiller.Initialise(null);
        }

        OpenChangeName();

        sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        sponsorPayPlugin.Start(appID, null, securityToken);
        sponsorPayPlugin.OnNativeExceptionReceived += OnNativeExceptionReceivedFromSDK;
        sponsorPayPlugin.OnBrandEngageRequestResponseReceived += OnSPBrandEngageResponseReceived;
        sponsorPayPlugin.OnBrandEngageRequestErrorReceived += OnSPBrandEngageErrorReceived;
        sponsorPayPlugin.OnBrandEngageResultReceived += OnMBEResultReceived;
        sponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += OnSuccessfulCurrencyRequestReceived;
        sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += OnSPDeltaOfCoinsRequestFailed;
        // Offers are requested at start, so adReady can be true before the player presses the earn
        // button.
        sponsorPayPlugin.RequestBrandEngageOffers("Coins", true);
    }

    /// <summary>
    /// The plugin instance outlives this bar, so the handlers Start attached are taken off again.
    /// </summary>
    void OnDestroy()
    {
        SponsorPay.SponsorPayPlugin plugin = SponsorPayPluginMonoBehaviour.PluginInstance;
        plugin.OnNativeExceptionReceived -= OnNativeExceptionReceivedFromSDK;
        plugin.OnBrandEngageRequestResponseReceived -= OnSPBrandEngageResponseReceived;
        plugin.OnBrandEngageRequestErrorReceived -= OnSPBrandEngageErrorReceived;
        plugin.OnBrandEngageResultReceived -= OnMBEResultReceived;
        plugin.OnSuccessfulCurrencyRequestReceived -= OnSuccessfulCurrencyRequestReceived;
        plugin.OnDeltaOfCoinsRequestFailed -= OnSPDeltaOfCoinsRequestFailed;
    }
    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        adReady = false;
        Debug.Log("ERROR: " + message);
    }

    public void OnSPBrandEngageResponseReceived(bool offersAvailable)
    {
        // A false response leaves adReady as it was; it does not clear it.
        if (offersAvailable)
        {
            adReady = offersAvailable;
        }
    }

    public void OnSPBrandEngageErrorReceived(string message)
    {
    }

    public void EarnCoins()
    {
        Debug.Log("Playing Sponsor Video");
        if (adReady)
        {
            // When no offer is ready, the call is skipped and nothing is shown to the player.
            sponsorPayPlugin.StartBrandEngage();
        }
    }

    public void OnMBEResultReceived(string message)
    {
        
    }

    public void OnSuccessfulCurrencyRequestReceived(SponsorPay.SuccessfulCurrencyResponse response)
    {
        Analytics.gua.sendEventHit("Fyber Advert", "AdFullyWatched");
        Debug.Log("<<<COINS EARNED>>>\t" + (int)response.DeltaOfCoins);
        // Clears the flag and requests new offers, so the next video has to wait for a new
        // positive response.
        adReady = false;
        sponsorPayPlugin.RequestBrandEngageOffers(null, true);
        // Credits the reward to the Unibiller Coins balance before OpenChangeName reads it back
        // for the label.
        Unibiller.CreditBalance("Coins", (decimal)response.DeltaOfCoins);
        
        OpenChangeName();
        errorWindow.GetComponent<ErrorMessage>().ChangeMessage("Reward", "You've earned " + response.DeltaOfCoins + " Coins by watching an advert, try again later to get more coins", null);
        errorWindow.SetActive(true);
    }

    public void OnSPDeltaOfCoinsRequestFailed(SponsorPay.RequestError error)
    {
        
    }


    public void OpenChangeName()
    {
        BannedWords.LoadWords();
        // Reads the saved name and writes it straight back, so the shown and published name is
        // whatever the save holds.
        playerName = MultiplayerManager.instance.save.GetName();


        MultiplayerManager.instance.save.SetName(playerName);
        if (name != null)
        {
            name.text = playerName;
        }

        if (coins != null)
        {
            coins.text = Unibiller.GetCurrencyBalance("Coins").ToString();
        }

        // Photon carries the player name separately from the custom properties built below.
        PhotonNetwork.playerName = playerName;
        ExitGames.Client.Photon.Hashtable customPlayerProperties = new ExitGames.Client.Photon.Hashtable();
        playerAvatar = MultiplayerManager.instance.save.GetAvatar();
        customPlayerProperties["a"] = playerAvatar;
        // LoadXp runs before Level is read, so the property and the label both use the loaded
        // value.
        AchievementManager.Instance.LoadXp();
        customPlayerProperties["l"] = AchievementManager.Instance.Level;
        // Unity's object-to-bool test skips a label that is unassigned or destroyed.
        if (level)
        {
            level.text = AchievementManager.Instance.Level.ToString();

        }
        // The keys "a" and "l" are set through Photon, so the other players receive them too.
        PhotonNetwork.player.SetCustomProperties(customPlayerProperties); // Assign the custom properties to the user
    }

    /// <summary>
    /// Saves first, because OpenChangeName reads the name back from the save. A banned or empty
    /// name is replaced first.
    /// </summary>
    public void SetNewName(string name)
    {
        // Empty input becomes a name such as Guest2731, which is then checked against the list
        // like any other name.
        name = BannedWords.checkSwearing(name);
        playerName = name;
        MultiplayerManager.instance.save.SetName(name);
        OpenChangeName();
    }


}

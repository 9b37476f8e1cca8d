/*
 * Holds the player's progress (XP, name, avatar, equipped and owned items, ads flag) and moves it
 * between PlayerPrefs, a Google Play Games cloud save and the Unibiller "Coins" balance. Cloud
 * access goes through OpenSavedGame, which stores in _SaveState whether the open is for loading or
 * saving. OnSavedGameOpened then either reads the data on to OnSavedGameDataRead or commits a
 * serialized copy of this object. LoadFromGoogle pulls cloud data and then writes it to
 * PlayerPrefs, while LoadFromPrefs reads PlayerPrefs and then, when signed in, pushes the result
 * to the cloud. Owned items are kept as arrays of IDs that grow by one per new ID and hold no
 * duplicates.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Serialized with BinaryFormatter, which stores every instance field, including private ones
/// without [SerializeField] such as _loadedName and _SaveState. Properties like _money are not
/// stored, so SaveDataToByteArray copies the coin balance into _savedMoney.
/// </summary>
[Serializable]
public class Savegame
{
    [SerializeField] private int _XP;
    [SerializeField] private string _playerName;

    /// <summary>
    /// Each read asks Unibiller for the current "Coins" balance, so the value follows
    /// IncrementMoney and DecrementMoney without any field here changing.
    /// </summary>
    [SerializeField]
    private decimal _money
    {
        get
        {
            return Unibiller.GetCurrencyBalance("Coins");
        }
    }

    // Null in data written before the balance was stored, which then leaves the balance as it is.
    [SerializeField] private decimal? _savedMoney;

    [SerializeField] private int _CurrentBall;
    [SerializeField] private int _CurrentTheme;
    [SerializeField] private int _CurrentTrail;
    /// <summary>
    /// Each purchase array starts empty rather than null, so GetItemOwned, AddItemOwned and
    /// SaveList can walk it before anything is loaded.
    /// </summary>
    [SerializeField] private int[] _ballsPurchased = new int[0];
    [SerializeField] private int[] _themesPurchased = new int[0];
    [SerializeField] private int[] _trailsPurchased = new int[0];
    [SerializeField] private int[] _ChatPacksPurchased = new int[0];
    [SerializeField] private int _avatar;

    [SerializeField] private bool _adsDisabled;

    /// <summary>
    /// Set to true once cloud data has been applied in OnSavedGameDataRead, whatever name source
    /// was used.
    /// </summary>
    private bool _loadedName = false;

    /// <summary>
    /// Tells OnSavedGameOpened what to do with the opened file; OpenSavedGame sets it and a
    /// successful open resets it to NONE.
    /// </summary>
    private SaveState _SaveState = SaveState.NONE;

    /// <summary>
    /// Highest key index LoadList checks for each list; the scan is inclusive, so 21 means keys
    /// Ball0 through Ball21 are tried.
    /// </summary>
    private const int MAX_BALLS = 21;
    private const int MAX_TRAILS = 13;
    private const int MAX_THEMES = 4;
    public const int MAX_PACKS = 12;

    #region SavingAndLoading

    /// <summary>
    /// Does nothing when the local user is not signed in, so the local values stay as they are.
    /// </summary>
    public void LoadFromGoogle()
    {
        if (Social.localUser.authenticated)
        {
            OpenSavedGame(SaveState.LOADING);
        }
    }

    /// <summary>
    /// The open is asynchronous, so _SaveState must be set before the call for the callback to know
    /// its purpose.
    /// </summary>
    private void OpenSavedGame(SaveState state = SaveState.NONE)
    {
        Debug.Log("[Cloud Save] Attempting to open save file");

        _SaveState = state;
        
        ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        // Opens the slot named "StickFighting", reading from the cache or the network, and
        // resolves conflicts automatically with the UseOriginal strategy before OnSavedGameOpened
        // runs.
        savedGameClient.OpenWithAutomaticConflictResolution("StickFighting",
                                                        GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                                        ConflictResolutionStrategy.UseOriginal, OnSavedGameOpened);
    }

    void LoadGameData(ISavedGameMetadata game)
    {
        ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
    }

    /// <summary>
    /// Runs after ReadBinaryData; only a Success with non-null data that deserializes changes any
    /// state, every other status is just logged.
    /// </summary>
    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                if (data != null)
                {
                    Debug.Log("[Cloud Save] Attempting to read cloud data");
                    
                    Savegame tempSaveData = FromByteArray(data);

                    // A null here means the bytes were empty or could not be deserialized, so
                    // local data is left untouched.
                    if (tempSaveData == null)
                        break;

                    _XP = tempSaveData.GetXP();
                    Debug.Log("[CLOUD SAVE] xp loaded as: " + _XP);

                    // The purchase arrays are replaced with the cloud arrays rather than merged,
                    // so the cloud list wins even if it is shorter.
                    _ballsPurchased = tempSaveData._ballsPurchased;
                    Debug.Log("[CLOUD SAVE] balls purchased loaded as: " + _ballsPurchased);

                    _themesPurchased = tempSaveData._themesPurchased;
                    Debug.Log("[CLOUD SAVE] themes purchased loaded as: " + _themesPurchased);

                    _trailsPurchased = tempSaveData._trailsPurchased;
                    Debug.Log("[CLOUD SAVE] trails purchased loaded as: " + _trailsPurchased);

                    _ChatPacksPurchased = tempSaveData._ChatPacksPurchased;
                    Debug.Log("[CLOUD SAVE] Chat Packs purchased loaded as: " + _ChatPacksPurchased);

                    // An empty cloud name keeps the local name, and a new name is made only when
                    // both are empty; a null cloud name is not empty, so it goes to the else
                    // branch and SaveToPrefs later replaces it with a generated one.
                    if (tempSaveData._playerName == string.Empty)
                    {
                        if (_playerName == string.Empty)
                        {
                            BannedWords.LoadWords();
                            _playerName = BannedWords.GetName();
                        }
                    }
                    else
                    {
                        _playerName = tempSaveData._playerName;
                        Debug.Log("[CLOUD SAVE] playername loaded as: " + _playerName);
                    }

                    _loadedName = true;

                    Debug.Log("[CLOUD SAVE] loaded name: " + _loadedName);

                    _CurrentBall = tempSaveData._CurrentBall;
                    Debug.Log("[CLOUD SAVE] current ball loaded as: " + _CurrentBall);

                    _CurrentTheme = tempSaveData._CurrentTheme;
                    Debug.Log("[CLOUD SAVE] current theme loaded as: " + _CurrentTheme);

                    _CurrentTrail = tempSaveData._CurrentTrail;
                    Debug.Log("[CLOUD SAVE] current trail loaded as: " + _CurrentTrail);
                                                            
                    _avatar = tempSaveData._avatar;
                    Debug.Log("[CLOUD SAVE] avatar loaded as: " + _avatar);

                    _adsDisabled = tempSaveData._adsDisabled;
                    Debug.Log("[CLOUD SAVE] ads disabled loaded as: " + _adsDisabled);

                    // Brings the Unibiller balance to the saved amount by crediting or debiting
                    // the difference: balance 50 with 80 saved credits 30, balance 100 with 80
                    // saved debits 20; a null saved amount matches neither branch.
                    if (_money < tempSaveData._savedMoney)
                    {
                        IncrementMoney(Convert.ToInt32(tempSaveData._savedMoney - _money));
                    }
                    else if (_money > tempSaveData._savedMoney)
                    {
                        DecrementMoney(Convert.ToInt32(_money - tempSaveData._savedMoney));
                    }

                    Debug.Log("[CLOUD SAVE] money loaded as: " + _money);

                    // Writes the merged values to PlayerPrefs so the next LoadFromPrefs sees the
                    // cloud state.
                    SaveToPrefs();

                    // Opens the change-name prompt after every successful cloud load.
                    AchievementManager.Instance.BlueBarThing.OpenChangeName();
                }
                break;
            case SavedGameRequestStatus.InternalError:
                Debug.Log("[Cloud Save] Failed to read cloud save data.\nError:\nInternal Error");
                break;
            case SavedGameRequestStatus.BadInputError:
                Debug.Log("[Cloud Save] Failed to read cloud save data.\nError:\nBad Input Error");
                break;
            case SavedGameRequestStatus.TimeoutError:
                Debug.Log("[Cloud Save] Failed to read cloud save data.\nError:\nLoading game save timed out");
                break;
            case SavedGameRequestStatus.AuthenticationError:
                Debug.Log("[Cloud Save] Failed to read cloud save data.\nError:\nAuthentication Error");
                break;
            default:
                break;
        }
    }

    // Callback for saved game opened (in OpenSavedGame)
    private void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        Debug.Log("[Cloud Save] Status: " + status);

        // On failure _SaveState is not reset, so it keeps its value until the next OpenSavedGame
        // overwrites it.
        if (status == SavedGameRequestStatus.Success)
        {
            Debug.Log("[Cloud Save]: Save file state:" + _SaveState);

            Savegame _SaveData = this;

            switch (_SaveState)
            {
                case SaveState.LOADING:
                    LoadGameData(game);
                    break;
                case SaveState.SAVING:
                    // Serializes this object, which first copies the current coin balance into
                    // _savedMoney, and commits it to the slot that was just opened.
                    SaveGame(game, SaveDataToByteArray(_SaveData), TimeSpan.FromSeconds(0));
                    break;
                default:
                    break;
            }
            // Resetting here means a repeated callback for the same open would fall into the
            // default case and do nothing.
            _SaveState = SaveState.NONE;
        }
        else
        {
            Debug.Log("[Cloud Save] Failed to access cloud save.\nAre you connected to a network?");
        }
    }

    // save the game
    void SaveGame(ISavedGameMetadata game, byte[] savedData, TimeSpan totalPlaytime)
    {
        ISavedGameClient savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
        // New played time is the slot's stored total plus whole seconds since the app started;
        // 125.9 seconds since start adds 125 seconds.
        builder = builder
            .WithUpdatedPlayedTime(game.TotalTimePlayed.Add(new TimeSpan(0, 0, (int)Time.realtimeSinceStartup)))
                .WithUpdatedDescription("Saved game at " + DateTime.Now);
        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        Debug.Log("[CLOUD SAVE] Attempting to save");

        // The commit is asynchronous and its result arrives in OnSavedGameWritten, which only logs
        // it.
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
    }

    #region Unsuccessful load/save
    // Handles the save response and logs its status
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        switch (status)
        {
            case SavedGameRequestStatus.Success:
                Debug.Log("[CLOUD SAVE] Data saved!");
                break;
            case SavedGameRequestStatus.InternalError:
                Debug.Log("[CLOUD SAVE] Failed to write cloud save data.\nError:\nInternal Error");
                break;
            case SavedGameRequestStatus.BadInputError:
                Debug.Log("[CLOUD SAVE] Failed to write cloud save data.\nError:\nBad Input Error");
                break;
            case SavedGameRequestStatus.TimeoutError:
                Debug.Log("[CLOUD SAVE] Failed to write cloud save data.\nError:\nLoading game save timed out");
                break;
            case SavedGameRequestStatus.AuthenticationError:
                Debug.Log("[CLOUD SAVE] Failed to write cloud save data.\nError:\nAuthentication Error");
                break;
            default:
                break;
        }
    }
    #endregion
    // convert to byte[]
    public byte[] SaveDataToByteArray(Savegame saveData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // Writes to the instance passed in before serializing, so that object keeps the copied
        // balance afterwards.
        saveData._savedMoney = saveData._money;
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, saveData);
            return ms.ToArray();
        }
    }

    // convert from byte[]
    public Savegame FromByteArray(byte[] byteArray)
    {
        // Null or empty input returns null with a warning, which OnSavedGameDataRead treats as
        // nothing to apply.
        if (byteArray == null || byteArray.Length == 0)
        {
            Debug.LogWarning("Serialization of zero sized array!");
            return null;
        }
        using (MemoryStream ms = new MemoryStream(byteArray))
        {
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // Restricts the types the formatter may create to those SavegameBinder names.
                binaryFormatter.Binder = new SavegameBinder();
                Savegame deserializedSaveData = (Savegame)binaryFormatter.Deserialize(ms);
                Debug.Log("Save file retrieved.");
                return deserializedSaveData;
            }
            catch (Exception e)
            {
                // Any deserialization failure, including a type SavegameBinder refuses, is logged
                // here and the method returns null.
                Debug.LogError("Error when reading stream: " + e.Message);
            }
        }
        return null;
    }

    // Only allows the save data's own types to be read back
    private sealed class SavegameBinder : SerializationBinder
    {
        /// <summary>
        /// Matches only on the full type name and ignores the assembly name; any other type throws
        /// SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Savegame).FullName)
                return typeof(Savegame);
            if (typeName == typeof(SaveState).FullName)
                return typeof(SaveState);
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }


    #region SaveToPrefsFunctions
    public void SaveToPrefs()
    {
        Debug.Log("<b>[SaveGame] Attempting to Save to playerprefs</b>");

        PlayerPrefs.SetInt("CurrentBall", _CurrentBall);
        Debug.Log("[SaveGame] Equipped Ball: " + _CurrentBall);

        PlayerPrefs.SetInt("CurrentTheme", _CurrentTheme);
        Debug.Log("[SaveGame] Equipped Theme: " + _CurrentTheme);

        PlayerPrefs.SetInt("CurrentTrail", _CurrentTrail);
        Debug.Log("[SaveGame] Equipped Trail: " + _CurrentTrail);

        #region Player Name
        // Guarantees a non-empty name is stored by generating one when the current name is null or
        // empty.
        if (_playerName == string.Empty || _playerName == null)
        {
            BannedWords.LoadWords();
            _playerName = BannedWords.GetName();
        }
        PlayerPrefs.SetString("playerName", _playerName);
        Debug.Log("[SaveGame] Player Name: " + _playerName);
        #endregion

        // Coins are only logged here because Unibiller holds the balance itself.
        Debug.Log("[SaveGame] Coins: " + Unibiller.GetCurrencyBalance("Coins"));
        PlayerPrefs.SetInt("xp", _XP);
        Debug.Log("[SaveGame] XP: " + _XP);

        PlayerPrefs.SetInt("avatar", _avatar);
        Debug.Log("[SaveGame] Avatar: " + _avatar);

        // The bool is stored as 1 or 0, the form LoadFromPrefs reads back with Convert.ToBoolean.
        PlayerPrefs.SetInt("AdsDisabled", Convert.ToInt32(_adsDisabled));
        Debug.Log("[SaveGame] Ads Disabled: " + _adsDisabled);

        // Each list is written as one key per array index, Tag plus index, with the item ID as
        // value, for example Ball0 = 2 and Ball1 = 5.
        SaveList(ref _ballsPurchased, "Ball");
        SaveList(ref _themesPurchased, "Theme");
        SaveList(ref _trailsPurchased, "Trail");
        SaveList(ref _ChatPacksPurchased, "ChatPacks");

        Debug.Log("<b>[SaveGame] Saving to Player Prefs finished</b>");
    }
    #endregion

    #region LoadFromPrefsFunctions
    // Load Player Preferences
    public void LoadFromPrefs()
    {
        Debug.Log("<b>[LoadGame] Attempting to Load from playerprefs</b>");

        // Defaults apply when a key is missing: ball 2, theme 0 and trail 0.
        _CurrentBall = PlayerPrefs.GetInt("CurrentBall", 2);
        Debug.Log("[LoadGame] Equipped Ball: " + _CurrentBall);

        _CurrentTheme = PlayerPrefs.GetInt("CurrentTheme", 0);
        Debug.Log("[LoadGame] Equipped Theme: " + _CurrentTheme);

        _CurrentTrail = PlayerPrefs.GetInt("CurrentTrail", 0);
        Debug.Log("[LoadGame] Equipped Trail: " + _CurrentTrail);


        #region Player Name
        // GetName is called for the default even when the key exists, and an empty stored name
        // still triggers a new name after LoadWords.
        _playerName = PlayerPrefs.GetString("playerName", BannedWords.GetName());
        if (_playerName == string.Empty || _playerName == null)
        {
            BannedWords.LoadWords();
            _playerName = BannedWords.GetName();
        }
        Debug.Log("[LoadGame] Player Name: " + _playerName);
        #endregion

        Debug.Log("[LoadGame] Coins: " + Unibiller.GetCurrencyBalance("Coins"));

        _XP = PlayerPrefs.GetInt("xp", 0);
        Debug.Log("[LoadGame] XP: " + _XP);

        _avatar = PlayerPrefs.GetInt("avatar", 0);
        Debug.Log("[LoadGame] Avatar: " + _avatar);

        _adsDisabled = Convert.ToBoolean(PlayerPrefs.GetInt("AdsDisabled", 0));
        Debug.Log("[LoadGame] Ads Disabled: " + _adsDisabled);

        // Each list is rebuilt from the saved keys with its own upper index bound.
        LoadList(ref _ballsPurchased, "Ball", MAX_BALLS);
        LoadList(ref _themesPurchased, "Theme", MAX_THEMES);
        LoadList(ref _trailsPurchased, "Trail", MAX_TRAILS);
        LoadList(ref _ChatPacksPurchased, "ChatPacks", MAX_PACKS);

        Debug.Log("<b>[LoadGame] Loading from Player Prefs finished</b>");

        // After a local load, a signed-in user's data is pushed to the cloud through a SAVING
        // open.
        if (Social.localUser.authenticated)
        {
            OpenSavedGame(SaveState.SAVING);
        }
    }
    // Loads any lists, In this case each owned customization is read back by its ID from player prefs
    private void LoadList(ref int[] itemArray, string Tag, int Max)
    {
        Debug.Log("[LoadGame] Loading from list: " + Tag);

        // Starts from an empty array so the rebuilt list only holds IDs found in PlayerPrefs.
        itemArray = new int[0];
        
        // Checks indices 0 through Max inclusive and skips missing keys, so gaps in the numbering
        // do not stop the scan.
        for (int i = 0; i <= Max; i++)
        {
            if (PlayerPrefs.HasKey(Tag + i))
            {
                Debug.Log("[LoadGame] Loaded " + Tag + ": " + PlayerPrefs.GetInt(Tag + i));

                // Goes through AddItemOwned, so an ID stored under two keys appears only once.
                AddItemOwned(PlayerPrefs.GetInt(Tag + i), ref itemArray);
            }
        }
    }
    // Saves any lists, In this case each owned customization is stored by its ID in player prefs
    private void SaveList(ref int[] itemArray, string Tag)
    {
        Debug.Log("[SaveGame] Saving to list: " + Tag);

        for (int i = 0; i < itemArray.Length; i++)
        {
            Debug.Log("[SaveGame] Saved" + Tag + ": " + i);

            PlayerPrefs.SetInt(Tag + i, itemArray[i]);
        }
    }
    #endregion
    #endregion

    #region Setters

    public void IncrementXP(int amount)
    {
        _XP += amount;
    }

    public int GetXP()
    {
        return _XP;
    }

    /// <summary>
    /// The amount goes straight to Unibiller; nothing in this object changes and _savedMoney is
    /// only refreshed on the next serialization.
    /// </summary>
    public void IncrementMoney(int amount)
    {
        Unibiller.CreditBalance("Coins", amount);
    }

    public void DecrementMoney(int amount)
    {
        Unibiller.DebitBalance("Coins", amount);
    }

    public void SetName(string name)
    {
        _playerName = name;
    }

    public void SetAvatar(int id)
    {
        _avatar = id;
    }

    public void SetAdvert(bool disabled)
    {
        _adsDisabled = disabled;
    }

    public bool GetAdvert()
    {
        return _adsDisabled;
    }

    public int GetAvatar()
    {
        return _avatar;
    }

    /// <summary>
    /// The name last set with SetName or loaded from the cloud.
    /// </summary>
    public string GetName()
    {
        if (_loadedName)
        {
            return _playerName;
        }
        else
        {
            return _playerName;
        }
    }

    /// <summary>
    /// Only ball, theme and trail have an equipped value; any other type returns 0.
    /// </summary>
    public int GetCurrent(ItemType type)
    {
        switch (type)
        {
            case ItemType.BALL:
                return _CurrentBall;

            case ItemType.THEME:
                return _CurrentTheme;
                
            case ItemType.TRAIL:
                return _CurrentTrail;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Types other than ball, theme and trail are ignored.
    /// </summary>
    public void SetCurrent(ItemType type, int ID)
    {
        switch (type)
        {
            case ItemType.BALL:
                _CurrentBall = ID;
                break;

            case ItemType.THEME:
                _CurrentTheme = ID;
                break;

            case ItemType.TRAIL:
                _CurrentTrail = ID;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Linear search of the matching purchase array; unknown types report not owned.
    /// </summary>
    public bool GetOwned(int ID, ItemType type)
    {
        switch (type)
        {
            case ItemType.BALL:
                return GetItemOwned(ID, _ballsPurchased);

            case ItemType.THEME:
                return GetItemOwned(ID, _themesPurchased);

            case ItemType.TRAIL:
                return GetItemOwned(ID, _trailsPurchased);

            case ItemType.CHATPACK:
                return GetItemOwned(ID, _ChatPacksPurchased);

            default:
                return false;
        }
    }

    /// <summary>
    /// Adds the ID to the matching array if absent; unknown types are ignored.
    /// </summary>
    public void SetOwned(int ID, ItemType type)
    {
        switch (type)
        {
            case ItemType.BALL:
                AddItemOwned(ID, ref _ballsPurchased);
                break;

            case ItemType.THEME:
                AddItemOwned(ID, ref _themesPurchased);
                break;

            case ItemType.TRAIL:
                AddItemOwned(ID, ref _trailsPurchased);
                break;

            case ItemType.CHATPACK:
                AddItemOwned(ID, ref _ChatPacksPurchased);
                break;

            default:
                break;
        }
    }

    #region AdditonalFunctions
    private bool GetItemOwned(int ID, int[] itemArray)
    {
        foreach (var item in itemArray)
        {
            if (item == ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Appends by resizing the array by one after a linear duplicate check: [3, 7] with 5 becomes
    /// [3, 7, 5], and adding 7 leaves it unchanged.
    /// </summary>
    private void AddItemOwned(int ID, ref int[] itemArray)
    {
        bool itemContained = false;
        for (int i = 0; i < itemArray.Length; i++)
        {
            if (itemArray[i] == ID)
            {
                itemContained = true;
                break;
            }
        }

        if (itemContained)
            return;

        Debug.Log("Loading Item: " + ID);

        Debug.Log("Item starting array size: " + itemArray.Length);

        // Array.Resize creates a new array and assigns it through the ref parameter, which is why
        // the caller's field must be passed by ref.
        Array.Resize(ref itemArray, itemArray.Length + 1);

        Debug.Log("Item array new size: " + itemArray.Length);
        
        itemArray[itemArray.Length - 1] = ID;
    }
    #endregion
    #endregion
}

/// <summary>
/// What the pending cloud save request is for.
/// </summary>
public enum SaveState
{
    NONE,
    LOADING,
    SAVING
}

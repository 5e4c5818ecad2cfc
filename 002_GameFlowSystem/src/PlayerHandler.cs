/*
 * Keeps the saved list of players and which one is active, reading and writing it through the
 * persistent-handler base class. Load reads the file and fires OnLoadPlayersCompleted once; most
 * other methods use _playerData, so they expect a load first. The two Set...PlayerActive methods
 * find a player by sub-folder or create one, refresh its Id and name, make it active and move any
 * legacy folder into place. Changes only call FlagForLocalSave; the write itself happens in a
 * later Update. UpdateActivePlayerInfo sends the active player to the server and reports the
 * outcome through OnActivePlayerInfoUpdated.
 */
using UnityEngine;
using System;


public class PlayerHandler : BasePersistentHandler
{
    //---------------------------------------------------------------//
    // Member Variables

    private PlayerData _playerData;
    /// <summary>
    /// When set from CreatePlayer this is the same instance added to _playerData.PlayerList, so the
    /// name and image setters edit the data that gets saved.
    /// </summary>
    private WWWPlayer.Player _activePlayer;

    //---------------------------------------------------------------//
    // Events

    public event Action OnLoadPlayersCompleted;
    /// <summary>
    /// Raised after each info-update request finishes, with its result whether it succeeded or not.
    /// </summary>
    public event Action<RequestResult> OnActivePlayerInfoUpdated;

    //---------------------------------------------------------------//
    // Properties

    public WWWPlayer.Player ActivePlayer
    {
        get { return _activePlayer; }
    }

    public bool IsActivePlayerValid
    {
        get { return _activePlayer != null && !string.IsNullOrEmpty(_activePlayer.SubFolder); }
    }

    public bool LegacyDataImported { get; private set; }

    //---------------------------------------------------------------//
    // Member Methods

    public override void Update()
    {
        // Saving is deferred to here: mutators only flag, and a save starts only when one is
        // flagged and none is already running.
        if (!this.IsLocalSaving() && this.IsFlagToLocalSave())
        {
            this.Save();
        }
    }

    public void Load()
    {
        UnityService<ContextProgression>.Instance.SetTargetProgression(85);
        this.LoadLocally();

        if (OnLoadPlayersCompleted != null)
        {
            try
            {
                OnLoadPlayersCompleted();
            }
            catch (Exception)
            {
                // NOTE: Ignoring the exception so the game can continue
                // on production even if 3rd party provider plugin has been failing.
            }

            // Subscribers run at most once, since the event is cleared after the first Load;
            // handlers must be attached before each Load that should notify them. An exception
            // from one subscriber also skips the rest of the invocation list.
            OnLoadPlayersCompleted = null;
        }
    }

    public override void LoadLocally()
    {
        this.FlagLocalLoading();
        this._playerData = this.LoadFromFile<PlayerData>();
        this.FlagLocalLoaded();
    }

    private void Save()
    {
        FlagLocalSaving();
        this.SaveToFile(_playerData);
        FlagLocalSaved();
    }

    /// <summary>
    /// Looks the player up by the platform's PlayerID used as sub-folder, not by id; id and the
    /// platform name only refresh the stored fields.
    /// </summary>
    public void SetOnlinePlayerActive(string id)
    {
        string subFolder = this.GetProviderPlayerSubFolder();
        string name = this.GetProviderPlayerName();
        WWWPlayer.Player player = this._playerData.FindPlayerBySubFolder(subFolder);

        if (player == null)
        {
            player = this.CreatePlayer(id, name, subFolder);
        }
        else
        {
            // UpdatePlayer flags a save when the Id or Name changes.
            this.UpdatePlayer(ref player, id, name);
        }

        // NOTE: No need to update player info if player active.
        this.SetActivePlayer(player);
    }

    /// <summary>
    /// The local player always uses the fixed "LocalUser" sub-folder, so repeated calls reuse one
    /// entry while its name follows GetLocalPlayerName.
    /// </summary>
    public void SetLocalPlayerActive(string id)
    {
        string subFolder = this.GetLocalPlayerSubFolder();
        string name = this.GetLocalPlayerName();

        // Get the local user player
        WWWPlayer.Player player = this._playerData.FindPlayerBySubFolder(subFolder);

        // Set a new player when there is no any local user player yet
        if (player == null)
        {
            player = this.CreatePlayer(id, name, subFolder);
        }
        // Just update the existing local user player
        else
        {
            this.UpdatePlayer(ref player, id, name);
        }

        // NOTE: No need to update player info if player active.
        this.SetActivePlayer(player);
    }

    /// <summary>
    /// Appends without checking for an existing sub-folder; both callers look one up first so
    /// entries are not duplicated.
    /// </summary>
    private WWWPlayer.Player CreatePlayer(string id, string name, string subFolder)
    {
        WWWPlayer.Player player = new WWWPlayer.Player();
        player.Id = id;
        player.Name = name;
        player.SubFolder = subFolder;

        this._playerData.PlayerList.Add(player);
        this.FlagForLocalSave();
        return player;
    }
    
    private void UpdatePlayer(ref WWWPlayer.Player player, string id, string name)
    {
        if (player == null)
        {
            return;
        }

        // Null or empty values never overwrite: with stored Id "a", a new id "" keeps "a", while
        // "b" replaces it and flags a save.
        if (!string.IsNullOrEmpty(id) && player.Id != id)
        {
            player.Id = id;
            this.FlagForLocalSave();
        }

        if (!string.IsNullOrEmpty(name) && player.Name != name)
        {
            player.Name = name;
            this.FlagForLocalSave();
        }
    }

    private void SendUpdatePlayerInfoRequest(WWWPlayer.Player player)
    {
        UpdatePlayerInfoRequest updatePlayerInfo = new UpdatePlayerInfoRequest();
        updatePlayerInfo.SetupRequest(player);
        updatePlayerInfo.OnCompleted += OnUpdatePlayerInfoCompleted;
        UnityService<WWWManager>.Instance.Commit(updatePlayerInfo);
    }

    /// <summary>
    /// On success the server's Id is copied onto the request's player and a save is flagged; a
    /// failure leaves the stored Id unchanged.
    /// </summary>
    private void OnUpdatePlayerInfoCompleted(RequestResult result, UpdatePlayerInfoRequest request)
    {
        if (result == RequestResult.Success)
        {
            request.RequestPlayer.Id = request.ResponsePlayer.Id;
            FlagForLocalSave();
        }

        if (OnActivePlayerInfoUpdated != null)
        {
            OnActivePlayerInfoUpdated(result);
        }
    }

    /// <summary>
    /// Uses the stored ActivePlayerSubFolder rather than _activePlayer, so it works before
    /// SetActivePlayer runs and may return null.
    /// </summary>
    public WWWPlayer.Player FindActivePlayer()
    {
        return _playerData.FindPlayerBySubFolder(_playerData.ActivePlayerSubFolder);
    }

    public void SetActivePlayerName(string playerName)
    {
        if (_activePlayer == null)
        {
            return;
        }

        if (playerName == null)
        {
            // A null name is stored as the literal text "(null)".
            playerName = "(null)";
        }

        _activePlayer.Name = playerName;
        FlagForLocalSave();
    }

    public void SetActivePlayerImageURL(string playerImageURL)
    {
        if (_activePlayer == null)
        {
            return;
        }

        _activePlayer.AvatarImageUrl = playerImageURL;
        FlagForLocalSave();
    }

    private bool SetActivePlayer(WWWPlayer.Player player)
    {
        if (player != null)
        {
            // The active sub-folder is written only when it changes, so reactivating the same
            // player flags no save.
            if (!_playerData.ActivePlayerSubFolder.Equals(player.SubFolder))
            {
                _playerData.ActivePlayerSubFolder = player.SubFolder;
                FlagForLocalSave();
            }

            _activePlayer = player;

            // Handler player migration.
            this.ImportLegacyData();

            return true;
        }
        else
        {
            _activePlayer = null;

            return false;
        }
    }

    /// <summary>
    /// Removes each player's folder and the data file, but the loaded _playerData and _activePlayer
    /// stay in memory.
    /// </summary>
    public void DeleteAllPlayers()
    {
        foreach (WWWPlayer.Player player in _playerData.PlayerList)
        {
            DeleteFolder(player.SubFolder);
        }

        DeleteFile<PlayerData>();
    }

    public void ReplacePlayerData(string fromSubFolder, string toSubFolder)
    {
        // The list entry for fromSubFolder is dropped only if the folder move succeeds; a save is
        // then flagged even when no entry matched.
        if (this.ReplaceFolder(fromSubFolder, toSubFolder))
        {
            WWWPlayer.Player player = _playerData.FindPlayerBySubFolder(fromSubFolder);

            if (player != null)
            {
                _playerData.PlayerList.Remove(player);
            }

            FlagForLocalSave();
        }
    }

    private void ImportLegacyData()
    {
        // Check the active player is valid or not.
        if (_activePlayer == null)
        {
            return;
        }

        this.LegacyDataImported = false;

        // Check the active player still have the legacy folder.
        string activePlayerName = _playerData.ActivePlayerName;

        // A folder named after ActivePlayerName marks old data; it is moved into the active
        // sub-folder and LegacyDataImported becomes true, otherwise it stays false.
        if (!string.IsNullOrEmpty(activePlayerName) && this.IsFolderExist(activePlayerName))
        {
            this.ReplaceFolder(activePlayerName, _playerData.ActivePlayerSubFolder);
            this.LegacyDataImported = true;
        }
    }

    public bool ContainsLocalUserPlayer()
    {
        // Checks the folder on disk, not the player list.
        return IsFolderExist(this.GetLocalPlayerSubFolder());
    }

    public override void Reset()
    {
        base.Reset();
        _playerData.Reset();
    }

    public string GetProviderPlayerSubFolder()
    {
        return GamePlatformServicesManager.Instance.LocalPlayerInfo.PlayerID;
    }

    private string GetProviderPlayerName()
    {
        return GamePlatformServicesManager.Instance.LocalPlayerInfo.PlayerName;
    }

    private string GetLocalPlayerSubFolder()
    {
        return "LocalUser";
    }

    private string GetLocalPlayerName()
    {
        // With a valid cookie the name is "Guest" plus the support id, e.g. id 42 gives "Guest42";
        // otherwise it is "LocalUser".
        if (WWWCache.Instance.IsCookieValid)
        {
            return "Guest" + AppSettingsBinding.GetSupportId();
        }

        return "LocalUser";
    }

    public bool IsExternalProviderPlayer(WWWPlayer.Player player)
    {
        // True only for a player with a non-empty Id and a non-empty sub-folder other than
        // "LocalUser".
        return player != null && !string.IsNullOrEmpty(player.Id) && !string.IsNullOrEmpty(player.SubFolder) && !player.SubFolder.Equals(this.GetLocalPlayerSubFolder());
    }

    public void RevertActivePlayerName()
    {
        // With no account provider the local name is restored, otherwise the platform name.
        if ((LoginCache.ActiveAccountProvider == AccountProvider.None && 
            !ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.DebugCloudDataViaGuest) 
            || LoginCache.ActiveAccountProvider == AccountProvider.None)
        {
            SetActivePlayerName(GetLocalPlayerName());
        }
        else
        {
            SetActivePlayerName(GetProviderPlayerName());
        }
    }

    /// <summary>
    /// Does nothing without an active player; otherwise the outcome arrives later through
    /// OnActivePlayerInfoUpdated.
    /// </summary>
    public void UpdateActivePlayerInfo()
    {
        if (_activePlayer == null)
        {
            return;
        }

        SendUpdatePlayerInfoRequest(_activePlayer);
    }
}

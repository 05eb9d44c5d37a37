/*
 * Keeps the game's save data in step with a cloud save slot. Push turns the Game storage root, a
 * version string, the player level and three GUIDs into JSON and uploads it as UTF-8 bytes. Pull
 * downloads that payload, parses it, builds a CloudGameState from it and asks ConflictResolver to
 * compare it with the local state, raising ConflictResolutionComplete with the verdict. Until
 * OnConflictResolved resets LastResolutionResult to None, Push does nothing, so callers must
 * resolve every pulled result before local saves reach the cloud again. The GUIDs persist between
 * sessions in the Forever-lifecycle storage, under the CloudStorage dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELNEZAFestivalSystem;
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;

public class CloudStorage
{
    private const string LogPrefix = "[Cloud Save]";
    private const string GameRootKey = "Game";
    private const string CloudStorageKey = "CloudStorage";
    private const string GameVersionKey = "GameVersion";
    private const string LevelKey = "Level";
    private const string SaveStateGuidKey = "SaveStateGuid";
    private const string SaveGuidKey = "SaveGuid";
    private const string InstallGuidKey = "InstallGuid";

    public delegate void ConflictResolutionCompleteEventHandler(ConflictResolver.ConflictSolution result);

    public delegate void ConflictResolvedEventHandler();

    private readonly ICloudStorage _cloudStorage;
    /// <summary>
    /// Identifies one play-through; a new game gives it a fresh value, and loading a cloud save
    /// replaces it with the cloud's value.
    /// </summary>
    private string _saveGuid;
    /// <summary>
    /// Replaced on every push, so matching values mean both copies come from the same upload; it
    /// stays null until the first push.
    /// </summary>
    private string _saveStateGuid;
    /// <summary>
    /// Generated once when nothing is stored, and written back only on the next Serialize.
    /// </summary>
    private string _installGuid;

    public CloudStorage()
    {
        // Loads the stored GUIDs before the new-game subscription can overwrite _saveGuid.
        Deserialize();
        _cloudStorage = new GooglePlayGamesCloudStorage();
        Storage.NewGameEvent += OnNewGame;
    }

    public bool CloudStorageAvailable => _cloudStorage != null;
    public bool Authenticated => CloudStorageAvailable && _cloudStorage.Authenticated;

    public CloudGameState LastCloudGameState { get; private set; }

    public ConflictResolver.ConflictSolution LastResolutionResult { get; private set; }

    /// <summary>
    /// Blocks uploads while a pulled result is pending, so the device cannot overwrite the cloud
    /// save before the resolver or the player decides; a live game state is also needed to read the
    /// level.
    /// </summary>
    private bool CanPush
    {
        get
        {
            return Authenticated && SingletonMonobehaviour<PELNEZAGameState>.IsAvailable &&
                   LastResolutionResult == ConflictResolver.ConflictSolution.None;
        }
    }

    private LocalGameState LocalGameState
    {
        get
        {
            // The last argument is true when the Game storage has never been updated, as its
            // timestamp is still DateTime.MinValue.
            return new LocalGameState(new System.Version("2.2.3"), _saveStateGuid, _installGuid,
                Storage.Get(StorageLifecycle.Game).UpdateTimestamp == DateTime.MinValue);
        }
    }

    public event ConflictResolutionCompleteEventHandler ConflictResolutionComplete;

    private void FireConflictResolutionCompleteEvent(ConflictResolver.ConflictSolution result)
    {
        if (ConflictResolutionComplete != null)
            ConflictResolutionComplete(result);
    }

    public event ConflictResolvedEventHandler ConflictResolved;

    private void FireConflictResolvedEvent()
    {
        if (ConflictResolved != null)
            ConflictResolved();
    }

    public void Authenticate(Action<bool> onComplete)
    {
        if (CloudStorageAvailable)
            _cloudStorage.Authenticate(onComplete);
        else
            onComplete(false);
    }

    public void Push()
    {
        if (!CanPush)
            return;

        // Saving the new GUID locally before the upload makes the local copy and the uploaded copy
        // carry the same value for the next comparison.
        _saveStateGuid = Guid.NewGuid().ToString();
        Serialize();

        var data = new
            Dictionary<string, object>
            {
                { GameRootKey, Storage.Get(StorageLifecycle.Game).Root },
                { GameVersionKey, "2.2.3" },
                { LevelKey, SingletonMonobehaviour<PELNEZAGameState>.Instance.Level },
                { SaveStateGuidKey, _saveStateGuid },
                { SaveGuidKey, _saveGuid },
                { InstallGuidKey, _installGuid }
            };

        // Uses the same Storage string format that Pull reads back with StringToDict.
        string jsonString = Storage.DictToString(data);
        byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
        _cloudStorage.SaveToCloud(bytes);
    }

    public void Pull(Action<bool> onComplete)
    {
        if (!Authenticated)
        {
            onComplete(false);
            return;
        }

        _cloudStorage.LoadFromCloud(data =>
        {
            // An empty or missing payload reports failure and leaves LastCloudGameState unchanged.
            if (data == null || data.Length <= 0)
            {
                onComplete(false);
            }
            else
            {
                string jsonString = Encoding.UTF8.GetString(data);

                var cloudStorageDict = new
                    Dictionary<string, object>();

                try
                {
                    cloudStorageDict = Storage.StringToDict(jsonString);
                }
                catch
                {
                    // Unparseable data is logged and reported as failure instead of reaching the
                    // resolver.
                    Debug.LogErrorFormat("{0} Cloud save contained incorrect data, it could not be converted to a dictionary", LogPrefix);
                    onComplete(false);
                    return;
                }

                OnPullCompleted(cloudStorageDict, onComplete);
            }
        });
    }

    public void OnConflictResolved()
    {
        LastResolutionResult = ConflictResolver.ConflictSolution.None;
        FireConflictResolvedEvent();
    }

    public void LoadLastCloudSaveGame()
    {
        // Does nothing unless a pull has succeeded; it adopts the cloud save's GUID first, so
        // later pushes carry on that save's identity.
        if (LastCloudGameState != null)
        {
            _saveGuid = LastCloudGameState.SaveGuid;
            Serialize();

            StorageController.ReplaceGameDictionary(LastCloudGameState.SaveGame);
        }
    }

    private void Serialize()
    {
        var cloudStorage = Storage.Get(StorageLifecycle.Forever).GetDictionary(CloudStorageKey);
        cloudStorage[SaveGuidKey] = _saveGuid;
        cloudStorage[SaveStateGuidKey] = _saveStateGuid;
        cloudStorage[InstallGuidKey] = _installGuid;
    }

    private void Deserialize()
    {
        var cloudStorage = Storage.Get(StorageLifecycle.Forever).GetDictionary(CloudStorageKey);
        _saveGuid = cloudStorage.GetString(SaveGuidKey, Guid.NewGuid().ToString());
        _saveStateGuid = cloudStorage.GetString(SaveStateGuidKey, null);
        _installGuid = cloudStorage.GetString(InstallGuidKey, Guid.NewGuid().ToString());
    }

    private void OnNewGame()
    {
        _saveGuid = Guid.NewGuid().ToString();
        Serialize();
    }

    private void OnPullCompleted(Dictionary<string, object> cloudStorageDict, Action<bool> onComplete)
    {
        LastCloudGameState = GetCloudGameState(cloudStorageDict);

        if (LastCloudGameState != null)
        {
            // The event fires before onComplete, so listeners act on the verdict before the caller
            // hears of success.
            LastResolutionResult = ConflictResolver.Resolve(LocalGameState, LastCloudGameState);
            FireConflictResolutionCompleteEvent(LastResolutionResult);
            onComplete(true);
        }
        else
        {
            Debug.LogErrorFormat("{0} Cloud gamestate is null. Cloud data may have been invalid.", LogPrefix);
            onComplete(false);
        }
    }

    private CloudGameState GetCloudGameState(Dictionary<string, object> cloudStorageDict)
    {
        // Missing keys fall back to a null root and null GUIDs, level 1 and version 0.0.0; for
        // example, a payload without GameVersion yields Version 0.0.0.
        var gameRoot = (Dictionary<string, object>)cloudStorageDict.Get(GameRootKey, null);
        string saveGuid = cloudStorageDict.GetString(SaveGuidKey, null);
        string saveStateGuid = cloudStorageDict.GetString(SaveStateGuidKey, null);
        string installGuid = cloudStorageDict.GetString(InstallGuidKey, null);
        int level = cloudStorageDict.GetInt(LevelKey, 1);
        System.Version gameVersion =
            new System.Version(cloudStorageDict.GetString(GameVersionKey, "0.0.0"));

        return new CloudGameState(gameRoot, saveGuid, saveStateGuid, installGuid, level, gameVersion);
    }
}

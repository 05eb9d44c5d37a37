/*
 * Reads and writes a single byte array through the Google Play Games saved-games service, always
 * using one fixed slot name. Initialize configures the platform once with saved games enabled.
 * Authenticate runs Initialize and then signs in, and Authenticated is true only after both have
 * happened. LoadFromCloud and SaveToCloud each open the slot from the network and then continue in
 * callbacks. Loading then reads the bytes and hands them, or null on any failure, to the caller.
 * Saving commits the data and only logs failures.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

/// <summary>
/// A cloud storage interface that uses Google Play Games Cloud Save Service to cloud save game data. 
/// </summary>
public class GooglePlayGamesCloudStorage : ICloudStorage
{
    // Constants
    private const string LogPrefix = "[GPGS Cloud Save]";
    /// <summary>
    /// Every load and save opens this same name, so all calls share one cloud save slot.
    /// </summary>
    private const string CloudSaveName = "CloudSave";

    // Member Variables
    private bool _isInitialized;
    /// <summary>
    /// True while a sign-in request is in flight, so a second Authenticate call is turned away
    /// instead of starting another.
    /// </summary>
    private bool _isAuthenticating;

    //Properties
    public bool Authenticated
    {
        // The && short-circuits, so the platform instance is not asked about sign-in until
        // Initialize has run.
        get { return _isInitialized && PlayGamesPlatform.Instance.IsAuthenticated(); }
    }

    public GooglePlayGamesCloudStorage()
    {
    }

    public void Initialize()
    {
        // This guard makes repeat calls harmless, so the platform is configured at most once per
        // object.
        if (_isInitialized)
        {
            return;
        }

        var config =
            new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();

        PlayGamesPlatform.InitializeInstance(config);
        _isInitialized = true;
    }

    public void Authenticate(System.Action<bool> onCompleted)
    {
        // If the user is already signed in or a sign-in is running, the caller gets false, so
        // false here does not always mean sign-in failed.
        if (Authenticated || _isAuthenticating)
        {
            onCompleted(false);
            return;
        }

        // Initialize runs first so the platform is configured before its Instance is asked to
        // authenticate.
        Initialize();
        _isAuthenticating = true;
        PlayGamesPlatform.Instance.Authenticate(
            (success, message) =>
            {
                // The flag is cleared before the caller is notified, so onCompleted may call
                // Authenticate again.
                _isAuthenticating = false;
                if (!success)
                {
                    Debug.LogWarningFormat("{0} Authentication failed: {1}", LogPrefix, message);
                }

                onCompleted(success);
            });
    }

    public void LoadFromCloud(System.Action<byte[]> onCompleted)
    {
        // Opening the slot is asynchronous; the status and metadata go to
        // OnCloudSaveDataLoadedForLoading together with the caller's callback.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(CloudSaveName,
            DataSource.ReadNetworkOnly,
            ConflictResolutionStrategy.UseUnmerged,
            (status, metadata) => OnCloudSaveDataLoadedForLoading(onCompleted, status, metadata)); 
    }

    /// <summary>
    /// The slot must be opened first because CommitUpdate needs the metadata that the open returns;
    /// the caller is never told whether the save succeeded.
    /// </summary>
    public void SaveToCloud(byte[] data)
    {
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(CloudSaveName,
             DataSource.ReadNetworkOnly,
             ConflictResolutionStrategy.UseUnmerged,
             (status, metadata) => OnCloudSaveDataLoadedForSaving(data, status, metadata));
    }

    private void CommitCloudSaveUpdate(ISavedGameMetadata metadata, byte[] data)
    {
        // The update is built with no fields set, so the commit carries the bytes but changes no
        // metadata.
        var builder = new SavedGameMetadataUpdate.Builder();
        var update = builder.Build();
        PlayGamesPlatform.Instance.SavedGame.CommitUpdate(metadata, update, data,
            OnCloudSaveDataSaved);
    }

    private void OnCloudSaveDataLoadedForLoading(Action<byte[]> onComplete, SavedGameRequestStatus status, ISavedGameMetadata metadata)
    {
        // A failed open and a failed read both end with null, so callers must treat null as
        // failure.
        if (status == SavedGameRequestStatus.Success)
        {
            PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(metadata,
                (newStatus, data) => OnCloudSaveDataReadForLoading(onComplete, newStatus, data));
        }
        else
        {
            Debug.LogWarningFormat("{0} Loading was unsuccessful: {1}", LogPrefix, status);
            onComplete(null);
        }
    }

    private void OnCloudSaveDataReadForLoading(Action<byte[]> onComplete, SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            onComplete.Invoke(data);
        }
        else
        {
            Debug.LogWarningFormat("{0} Loading was unsuccessful: {1}", LogPrefix, status);
            onComplete(null);
        }
    }

    private void OnCloudSaveDataLoadedForSaving(byte[] data, SavedGameRequestStatus status, ISavedGameMetadata metadata)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            CommitCloudSaveUpdate(metadata, data);
        }
        else
        {
            // A failed open on the save path ends here with only a log entry, and no commit is
            // attempted.
            Debug.LogWarningFormat("{0} Reading data was unsuccessful: {1}", LogPrefix, status);
        }
    }

    private void OnCloudSaveDataSaved(SavedGameRequestStatus status, ISavedGameMetadata metadata)
    {
        // This runs after the commit; success is silent and failure is only logged.
        if (status != SavedGameRequestStatus.Success)
        {
            Debug.LogWarningFormat("{0} Saving data was unsuccesful: {1}", LogPrefix, status);
        }
    }
}

/*
 * Static entry point that creates the CloudStorage, authenticates, and on the first successful
 * authentication pulls the cloud save once and applies the resolver's verdict. Initialized becomes
 * true when authentication fails, when the Forever-storage flag shows a cloud save was already
 * loaded, or when the pull finishes, whether or not it succeeded. The flag is set only once a
 * resolution has been applied.
 */
using System.Collections.Generic;
using PELNEZAFestivalSystem;
using IXBERO.Core;
using IXBERO.Storage;

public static class StorageController
{
    private const string HasLoadedCloudSaveKey = "HasLoadedCloudSave";

    private static bool _initializing;

    public static bool Initialized { get; private set; }

    public static CloudStorage CloudStorage { get; private set; }

    public static void Initialize()
    {
        // Calls made while authentication is pending, or after it has finished, are ignored.
        if (_initializing || Initialized)
            return;

        _initializing = true;
        CloudStorage = new CloudStorage();
        CloudStorage.Authenticate(OnCloudStorageAuthenticated);
    }

    public static void SaveAll()
    {
        CloudStorage.Push();

        // Festival state is written into storage before Storage.SaveAll so that it is saved as
        // well.
        if (SingletonMonobehaviour<FestivalSystemManager>.IsAvailable)
            SingletonMonobehaviour<FestivalSystemManager>.Instance.Serialize();

        Storage.SaveAll();
    }

    public static void ReplaceGameDictionary(Dictionary<string, object> replacement)
    {
        var gameStorage = Storage.Get(StorageLifecycle.Game);
        // The existing Root is cleared and refilled rather than replaced, so code holding a
        // reference to it sees the new contents.
        gameStorage.Root.Clear();

        foreach (var pair in replacement)
            gameStorage.Root.Add(pair.Key, pair.Value);
    }

    private static void OnCloudStorageAuthenticated(bool success)
    {
        if (success && !Storage.Get(StorageLifecycle.Forever).Root.GetBoolean(HasLoadedCloudSaveKey, false))
        {
            // Handlers are attached before Pull because both events fire from inside the pull
            // callback.
            CloudStorage.ConflictResolved += OnConflictResolved;
            CloudStorage.ConflictResolutionComplete += OnConflictResolutionComplete;
            CloudStorage.Pull(OnCloudStorageLoaded);
        }
        else
        {
            _initializing = false;
            Initialized = true;
        }
    }

    private static void OnCloudStorageLoaded(bool success)
    {
        _initializing = false;
        Initialized = true;
    }

    /// <summary>
    /// Applies the resolution of a pulled cloud save; a conflict asks the player, whose choice
    /// either replaces the game with the cloud save or keeps and pushes the device save.
    /// </summary>
    private static void OnConflictResolutionComplete(ConflictResolver.ConflictSolution result)
    {
        // Detaches itself so the verdict is handled only once.
        CloudStorage.ConflictResolutionComplete -= OnConflictResolutionComplete;
        switch (result)
        {
            case ConflictResolver.ConflictSolution.UseCloud:
                CloudStorage.LoadLastCloudSaveGame();
                CloudStorage.OnConflictResolved();
                break;
            case ConflictResolver.ConflictSolution.AskPlayer:
                SingletonMonobehaviour<PopupManager>.Instance.RequestPopup(new CloudSaveConflictPopupRequest(
                    CloudStorage.LastCloudGameState.PlayerLevel,
                    SingletonMonobehaviour<PELNEZAGameState>.Instance.Level,
                    () =>
                    {
                        // Keeping the device save resets the pending result before pushing,
                        // because Push does nothing while a result is pending.
                        CloudStorage.OnConflictResolved();
                        CloudStorage.Push();
                    },
                    () =>
                    {
                        CloudStorage.LoadLastCloudSaveGame();
                        CloudStorage.OnConflictResolved();
                    }));
                break;
            default:
                CloudStorage.OnConflictResolved();
                break;
        }
    }

    private static void OnConflictResolved()
    {
        CloudStorage.ConflictResolved -= OnConflictResolved;
        // A failed pull never reaches this point, so the flag stays unset and a later
        // authentication pulls again.
        Storage.Get(StorageLifecycle.Forever).Root[HasLoadedCloudSaveKey] = true;
    }
}

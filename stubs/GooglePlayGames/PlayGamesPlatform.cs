// Stand-in of the Google Play Games SDK (not the SDK): sign-in always answers yes, and saved games
// are kept as files in the persistent data folder, so the game's cloud save works on this machine.
// Only the members that the game calls.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;
        private bool _authenticated;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            SavedGame = configuration.SavedGamesEnabled ? new FileSavedGameClient() : null;
        }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build())); }
        }

        public ISavedGameClient SavedGame { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform(configuration);
        }

        public bool IsAuthenticated()
        {
            return _authenticated;
        }

        public void Authenticate(Action<bool, string> callback)
        {
            // Sign-in always succeeds at once here, with no account prompt, unlike the real SDK,
            // where sign-in can fail or be cancelled.
            _authenticated = true;
            callback(true, "Signed in");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            private bool _savedGames;

            public Builder EnableSavedGames()
            {
                _savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { SavedGamesEnabled = _savedGames };
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus
    {
        Success = 1,
        TimeoutError = -1,
        InternalError = -2,
        AuthenticationError = -3,
        BadInputError = -4
    }

    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>Saved games as files under persistentDataPath/SavedGames.</summary>
    internal class FileSavedGameClient : ISavedGameClient
    {
        private class Metadata : ISavedGameMetadata
        {
            public bool IsOpen { get; set; }
            public string Filename { get; set; }
        }

        private static string PathOf(string filename)
        {
            var folder = Path.Combine(Application.persistentDataPath, "SavedGames");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, filename);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (string.IsNullOrEmpty(filename) || !PlayGamesPlatform.Instance.IsAuthenticated())
            {
                callback(string.IsNullOrEmpty(filename) ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.AuthenticationError, null);
                return;
            }

            // Opening here ignores the data source and the conflict strategy, because there is no
            // cloud copy to compare against, whereas the real SDK resolves conflicts between saved
            // versions.
            callback(SavedGameRequestStatus.Success, new Metadata { IsOpen = true, Filename = filename });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (metadata == null || !metadata.IsOpen)
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }

            var path = PathOf(metadata.Filename);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (metadata == null || !metadata.IsOpen || updatedBinaryData == null)
            {
                callback(SavedGameRequestStatus.BadInputError, metadata);
                return;
            }

            // The data goes to a local file under the persistent data folder, whereas the real
            // client commits it to the player's cloud save.
            File.WriteAllBytes(PathOf(metadata.Filename), updatedBinaryData);
            ((Metadata)metadata).IsOpen = false;
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}

/*
 * Cloud save tests: a device save at level 3 (or none) and a cloud file at level 7 are written,
 * then PELNEZAFirst starts the game. With both saves present a conflict popup shows the two
 * levels, cloud first. Choosing the cloud loads level 7 and marks the cloud save as loaded in
 * forever storage. Choosing the device keeps level 3 and writes it, with the device's
 * SaveStateGuid, over the cloud file. A device that has not played takes the cloud save with no
 * popup.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;
using Xunit;

public class CloudSaveTests : GameTest
{
    private string CloudFile
    {
        get { return Path.Combine(DataFolder, "SavedGames", "CloudSave"); }
    }

    private static Dictionary<string, object> GameStateAt(int level)
    {
        return new Dictionary<string, object> { { "GameState", new Dictionary<string, object> { { "dictionary", new Dictionary<string, object> { { "Level", (long)level } } } } } };
    }

    /// <summary>
    /// A device that played to level 3, and a cloud save of another device at level 7.
    /// </summary>
    private void Setup(bool deviceHasPlayed)
    {
        if (deviceHasPlayed)
        {
            foreach (var pair in GameStateAt(3))
                Storage.Get(StorageLifecycle.Game).Root[pair.Key] = pair.Value;
            // Saved and then unloaded, so level 3 exists only in what was written to disk when the
            // game starts.
            Storage.SaveAll();
            Storage.Unload();
        }

        Directory.CreateDirectory(Path.GetDirectoryName(CloudFile));
        File.WriteAllText(CloudFile, Storage.DictToString(new Dictionary<string, object>
        {
            { "Game", GameStateAt(7) }, { "GameVersion", "2.2.3" }, { "Level", 7L },
            { "SaveStateGuid", "other-state" }, { "SaveGuid", "other-save" }, { "InstallGuid", "other-install" }
        }));
        new GameObject("First").AddComponent<PELNEZAFirst>();
    }

    private static int Level
    {
        get { return SingletonMonobehaviour<PELNEZAGameState>.Instance.Level; }
    }

    private static CloudSaveConflictPopupState ConflictPopup
    {
        get { return Assert.IsType<CloudSaveConflictPopupState>(SingletonMonobehaviour<PopupManager>.Instance.CurrentPopup); }
    }

    [Fact]
    public void ConflictChoosingTheCloudReplacesTheGame()
    {
        Setup(true);
        // The cloud's level is listed first and the device's second.
        Assert.Equal(new[] { "Level 7", "Level 3" }, ConflictPopup.GetComponentsInChildren<LocalizedText>().Select(t => t.TextField.text));

        ConflictPopup.ChooseCloud();

        Assert.Equal(7, Level);
        // After the choice no further automatic solution is recorded.
        Assert.Equal(ConflictResolver.ConflictSolution.None, StorageController.CloudStorage.LastResolutionResult);
        Assert.True(Storage.Get(StorageLifecycle.Forever).Root.GetBoolean("HasLoadedCloudSave", false));
    }

    [Fact]
    public void ConflictChoosingTheDeviceKeepsAndPushesIt()
    {
        Setup(true);

        ConflictPopup.ChooseLocal();

        Assert.Equal(3, Level);
        var cloud = Storage.StringToDict(File.ReadAllText(CloudFile));
        Assert.Equal(3L, cloud["Level"]);
        // The pushed cloud file carries this device's SaveStateGuid in place of "other-state".
        Assert.Equal(Storage.Get(StorageLifecycle.Forever).GetDictionary("CloudStorage")["SaveStateGuid"], cloud["SaveStateGuid"]);
    }

    [Fact]
    public void NewInstallTakesTheCloudSaveWithoutAsking()
    {
        Setup(false);

        Assert.Null(SingletonMonobehaviour<PopupManager>.Instance.CurrentPopup);
        Assert.Equal(7, Level);
    }
}

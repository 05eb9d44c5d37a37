using System;
using System.IO;
using System.Reflection;
using IXBERO.Storage;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh program would: its own data folder, no objects, no loaded storage.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataFolder);
        Restart();
    }

    /// <summary>
    /// Ends the running objects and forgets all that is not saved, keeping the data folder.
    /// </summary>
    protected static void Restart()
    {
        PlayerLoop.Reset();
        Storage.Unload();
        Debug.Messages.Clear();
        Debug.Errors.Clear();
        PELNEZA.Translation.Localization.SetCulture("en");
        foreach (var name in new[] { "_initializing", "<Initialized>k__BackingField", "<CloudStorage>k__BackingField" })
        {
            var field = typeof(StorageController).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            field.SetValue(null, field.FieldType == typeof(bool) ? (object)false : null);
        }
    }

    protected static void WriteSave(StorageLifecycle lifecycle, string json)
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, lifecycle + ".json"), json);
        Storage.Unload();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        net.obnevex.localnotificationscheduler.LocalNotificationScheduler.cancelAllNotifications();
        if (Directory.Exists(DataFolder))
            Directory.Delete(DataFolder, true);
    }
}

// The host's part (what the engine does for the game): builds each scene that the game loads out
// of the game's own classes and steps frames. Usage: dotnet run --project examples/Host [data folder]
// (or set UNITY_PERSISTENT_DATA_PATH).
using System;
using System.Linq;
using IXBERO.Storage;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private const float FrameSeconds = 1f / 30f;

    public static int Main(string[] args)
    {
        if (args.Length > 0)
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", args[0]);

        // The first scene: the object that starts the game.
        new GameObject("First").AddComponent<PELNEZAFirst>();
        if (!PlayerLoop.StepUntil(() => SceneManager.Requested.Contains("Welcome"), FrameSeconds, 300))
        {
            Console.WriteLine("The welcome scene was never requested.");
            return 1;
        }

        var migrations = Debug.Messages.Where(m => m.StartsWith("Migrating")).ToList();
        Console.WriteLine("Data folder:      " + Application.persistentDataPath);
        Console.WriteLine("Migrations run:   " + migrations.Count);
        migrations.ForEach(m => Console.WriteLine("  " + m));
        Console.WriteLine("Cloud signed in:  " + StorageController.CloudStorage.Authenticated);
        Console.WriteLine("Storage ready:    " + StorageController.Initialized);
        Console.WriteLine("Culture:          " + Localization.CurrentCulture);
        Console.WriteLine("Scene requested:  " + string.Join(", ", SceneManager.Requested));
        return 0;
    }
}

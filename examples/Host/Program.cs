// The host's part (what the engine does for the game): builds each scene that the game loads out
// of the game's own classes and steps frames. Usage: dotnet run --project examples/Host [data folder]
// [seconds of play] (or set UNITY_PERSISTENT_DATA_PATH).
using System;
using System.Globalization;
using System.Linq;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using LanvoRix.Ads;
using net.obnevex.localnotificationscheduler;
using PELNEZA;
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
        var playSeconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f;

        // The first scene: the object that starts the game.
        new GameObject("First").AddComponent<PELNEZAFirst>();
        if (!LoadRequested("Welcome"))
            return 1;

        var migrations = Debug.Messages.Where(m => m.StartsWith("Migrating")).ToList();
        Console.WriteLine("Data folder:      " + Application.persistentDataPath);
        Console.WriteLine("Migrations run:   " + migrations.Count);
        migrations.ForEach(m => Console.WriteLine("  " + m));
        Console.WriteLine("Cloud signed in:  " + StorageController.CloudStorage.Authenticated);
        Console.WriteLine("Culture:          " + Localization.CurrentCulture);

        // The welcome scene waits for the storage, then asks for the game scene.
        new GameObject("Welcome").AddComponent<WelcomeSceneController>();
        if (!LoadRequested("Game"))
            return 1;

        // The game scene: its managers and the island, each on its GameObject.
        var city = GameScene.Build();
        var popups = SingletonMonobehaviour<PopupManager>.Instance;
        var interstitials = Singleton<PELNEZAInterstitialManager>.Instance;

        for (var frame = 0; frame < playSeconds / FrameSeconds && !Application.QuitRequested; frame++)
            PlayerLoop.Step(FrameSeconds);

        var gameState = SingletonMonobehaviour<PELNEZAGameState>.Instance;
        Console.WriteLine("Times played:     " + SingletonMonobehaviour<PELNEZAGameStats>.Instance.NumberOfTimesPlayed);
        Console.WriteLine("Level:            " + gameState.Level);
        Console.WriteLine("Balance:          " + gameState.Balance);
        Console.WriteLine("Video ads:        " + SingletonMonobehaviour<PELNEZACurrentAdsManager>.Instance.AdDisplayerName
            + ", reward ready: " + HUDVideoAdsManager.Instance.IsReady);
        Console.WriteLine("Interstitial due: " + interstitials.InterstitialAllowed);
        var festival = SingletonMonobehaviour<PELNEZAFestivalSystem.FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival;
        Console.WriteLine("Festival:         " + (festival == null ? "none" : festival.Props.BaseKey + (festival.IsActive ? ", phase " + festival.CurrentPhase.Props.BaseKey + ", wallet " + festival.Wallet.Balance : ", ended")));
        var deals = SingletonMonobehaviour<StarterDealsManager>.Instance;
        Console.WriteLine("Starter deals:    " + (deals.IsActiveAndAvailable ? "on sale until " + deals.EndDateTime.ToString("u") : "over"));
        Console.WriteLine("Island:           " + city.island + ", " + city.GetComponentsInChildren<LanvoRix.GridTile>().Count(t => t.status == LanvoRix.GridTile.Status.Created) + " tiles");
        Console.WriteLine("Popup open:       " + (popups.CurrentPopup != null ? popups.CurrentPopup.name : "none"));

        // The player sends the game to the background, then it quits.
        PlayerLoop.Pause(true);
        Console.WriteLine("Notifications:    " + LocalNotificationScheduler.Scheduled.Count + " scheduled");
        LocalNotificationScheduler.Scheduled.ForEach(n => Console.WriteLine("  " + (n.Id.HasValue ? ((PELNEZAEnums.NotificationId)n.Id).ToString() : "festival") + " in " + n.Seconds + " s: " + n.Description));
        PlayerLoop.Quit();
        return 0;
    }

    /// <summary>
    /// Steps frames until the game asks for the scene, then makes it the active one.
    /// </summary>
    private static bool LoadRequested(string sceneName)
    {
        if (!PlayerLoop.StepUntil(() => SceneManager.Requested.Contains(sceneName), FrameSeconds, 300))
        {
            Console.WriteLine("The " + sceneName + " scene was never requested.");
            return false;
        }

        SceneManager.Activate(sceneName);
        Console.WriteLine("Scene loaded:     " + sceneName);
        return true;
    }
}

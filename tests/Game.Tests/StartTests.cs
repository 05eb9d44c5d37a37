/*
 * Checks start-up and the core services. It covers the effects of the first-scene component on
 * scene requests, services, screen, storage, sign-in and language, and whether the chosen language
 * and typed storage values survive a restart or an unload. It also checks how the scheduler
 * resumes routines at a yielded game time and stops them with their owner. Restart, Storage and
 * PlayerLoop drive the simulated lifecycle and frame loop.
 */
using System.Collections;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Scheduling;
using IXBERO.Storage;
using LanvoRix;
using PELNEZA.Translation;
using PELNEZAMigrator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstSceneMigratesSignsInAndRequestsTheWelcomeScene()
    {
        // Adding the component is enough to run its start-up work; every assertion below reads
        // state it left behind, without stepping a frame.
        new GameObject("First").AddComponent<PELNEZAFirst>();

        Assert.Equal(new[] { "Welcome" }, SceneManager.Requested);
        Assert.True(ServiceLocator.WasRegistered<IScheduler>());
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(StorageController.Initialized);
        Assert.True(StorageController.CloudStorage.Authenticated);
        Assert.Equal("en", Localization.CurrentCulture.Names[0]);

        Restart();
        Storage.Get(StorageLifecycle.Game).Root["GameState"] = new Dictionary<string, object>();
        // After a restart, an empty GameState dictionary counts as current data, so Migrate
        // returns an empty collection.
        Assert.Empty(Migrator.Migrate());
    }

    [Fact]
    public void ChosenLanguageSurvivesARestart()
    {
        Singleton<PELNEZASettings>.Instance.SwitchLanguage("nl");
        // The unknown code "xx" must not replace the earlier choice; after saving and restarting,
        // both the setting and the active culture are still "nl".
        Singleton<PELNEZASettings>.Instance.SwitchLanguage("xx");
        Storage.SaveAll();
        Restart();

        new GameObject("First").AddComponent<PELNEZAFirst>();

        Assert.Equal("nl", Singleton<PELNEZASettings>.Instance.CultureIdentifier);
        Assert.Equal("nl", Localization.CurrentCulture.Names[0]);
    }

    [Fact]
    public void StorageRoundTripKeepsLongAndDoubleApart()
    {
        var root = Storage.Get(StorageLifecycle.Game).Root;
        // A long 5 and a double 5.0 are stored side by side, so the round trip must keep each type
        // instead of reading both back as one numeric type.
        root["long"] = 5L;
        root["double"] = 5.0;
        root["list"] = new List<object> { 1.5, "a", true, null };
        Storage.SaveAll();
        // Unloading makes the next Get read the saved data rather than the values still in memory.
        Storage.Unload();

        root = Storage.Get(StorageLifecycle.Game).Root;
        Assert.IsType<long>(root["long"]);
        Assert.IsType<double>(root["double"]);
        Assert.Equal(new List<object> { 1.5, "a", true, null }, root["list"]);
        // Saving moves the update timestamp away from its default value.
        Assert.NotEqual(System.DateTime.MinValue, Storage.Get(StorageLifecycle.Game).UpdateTimestamp);
    }

    [Fact]
    public void SchedulerWakesARoutineAtTheGameTimeItYields()
    {
        var woke = false;
        var owner = new GameObject("Owner");
        IEnumerator Routine()
        {
            yield return null;
            // Yielding a game time, here now plus 0.2, resumes the routine no earlier than that
            // time; yielding null resumes it on the next frame.
            yield return Timing.GameTime + 0.2;
            woke = true;
        }

        var routine = Routine();
        ServiceLocator.RegisterServiceObject<IScheduler>(new UnityScheduler());
        ServiceLocator.Find<IScheduler>().StartRoutine(routine, owner);
        PlayerLoop.Step(0.01f);
        // After one 0.01 step the routine waits at its timed yield, so the time left lies between
        // 0.01 and 0.2.
        Assert.InRange(Scheduler.TimeLeft(routine), 0.01, 0.2);
        Assert.False(woke);

        // The game clock follows the wall clock; a faster game speed brings the wake time near.
        Timing.SetTimeScale(1e6, 1);
        System.Threading.Thread.Sleep(5);
        // At that scale, five milliseconds of sleep pass the 0.2 target, and StepUntil steps 0.01
        // frames within its limit until the flag is set.
        Assert.True(PlayerLoop.StepUntil(() => woke, 0.01f, 3));
        // Restores normal speed so later tests are not affected.
        Timing.SetTimeScale(1, 1);
    }

    [Fact]
    public void RoutineStopsWithItsOwner()
    {
        var steps = 0;
        var owner = new GameObject("Owner");
        IEnumerator Routine()
        {
            while (true)
            {
                steps++;
                yield return null;
            }
        }

        SingletonMonobehaviour<Scheduler>.Instance.StartRoutine(Routine(), owner);
        PlayerLoop.Step(0.01f);
        Object.Destroy(owner);
        PlayerLoop.Step(0.01f);
        PlayerLoop.Step(0.01f);

        // The count stays fixed at 2 across the frames stepped after Destroy, showing the routine
        // stopped with its owner instead of advancing on every frame.
        Assert.Equal(2, steps);
    }
}

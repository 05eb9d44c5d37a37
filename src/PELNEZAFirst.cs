/*
 * Performs one-time startup in Awake: runs the migrator first, then prepares the scheduler,
 * language, screen sleep and storage, and finally loads the welcome scene.
 */
using PELNEZAMigrator;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using UnityEngine;

public class PELNEZAFirst : MonoBehaviour
{
    void Awake()
    {
        /// Make sure it is always first
        PELNEZAMigrator.Migrator.Migrate();

        // Registers a UnityScheduler only as a fallback, so a scheduler registered earlier is
        // kept.
        if (!ServiceLocator.WasRegistered<IScheduler>())
        {
            ServiceLocator.RegisterServiceObject<IScheduler>(new UnityScheduler());
        }

        Singleton<PELNEZASettings>.Instance.SwitchLanguage(Singleton<PELNEZASettings>.Instance.CultureIdentifier);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        StorageController.Initialize();
        // Initialization of loader, run on first load
        PELNEZA.Loader.LoadScene(new PELNEZA.WelcomeSceneRequest());
    }
}

using UnityEngine;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;


namespace PELNEZA
{
    public class PELNEZAGameServiceLocatorRegisterer : MonoBehaviour
    {
        private void Start()
        {
            // Skipped once the flagging is registered, so later loads keep the first instance and
            // the scheduler it was given.
            if (!ServiceLocator.WasRegistered<PELNEZAInterestingEventFlagging>())
            {
                // Messenger and rating manager must already be registered before this Start runs.
                var messenger = ServiceLocator.Find<Messenger>();
                var ratingRequestManager = ServiceLocator.Find<IRatingRequestManager>();

                // The scheduler is supposed to be the one initialized as soon as a new scene is loaded and never destroyed.
                var sceneScheduler = SingletonMonobehaviour<Scheduler>.Instance;

                ServiceLocator.RegisterServiceObject<IScheduler>(sceneScheduler); // Overwrites the existing Scheduler in the serviceLocator.
                ServiceLocator.RegisterServiceObject(new PELNEZAInterestingEventFlagging(messenger, sceneScheduler, ratingRequestManager));
            }
        }
    }
}

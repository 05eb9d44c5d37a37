/*
 * Forwards each game event to every tracker the game interface provided when this singleton was
 * built, in list order. A tracker passed to RemoveTracker gets no later events; removing one that
 * is not listed changes nothing.
 */
using System.Collections.Generic;
using IXBERO.Core;

namespace LanvoRix.Tracking
{
    public sealed class Trackers : Singleton<Trackers>, ITracker
    {
        private readonly List<ITracker> _trackers;

        public Trackers()
        {
            var gameInterface = ServiceLocator.Find<IGameInterface>();
            _trackers = new List<ITracker>(gameInterface.GetProviders<ITracker>());
        }

        public void Track(IGameEvent gameEvent)
        {
            foreach (var tracker in _trackers)
            {
                tracker.Track(gameEvent);
            }
        }

        public void RemoveTracker(ITracker tracker)
        {
            _trackers.Remove(tracker);
        }
    }
}

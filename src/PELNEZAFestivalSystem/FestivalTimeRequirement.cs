using System;
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Met once its duration has passed since the phase began, by the DateTimeWrapper clock.
    /// </summary>
    public class FestivalTimeRequirement : FestivalPhaseTransitionRequirement
    {
        private const string EndTimeKey = "EndTime";

        private readonly DateTime _endTime;

        public FestivalTimeRequirement(FestivalTimeRequirementProperties properties, FestivalPhase festivalPhase) : base(properties, festivalPhase)
        {
            _endTime = DateTimeWrapper.UtcNow.AddSeconds(properties.DurationSeconds);
        }

        public FestivalTimeRequirement(StorageDictionary storage, FestivalTimeRequirementProperties properties) : base(storage, properties)
        {
            _endTime = storage.GetDateTime(EndTimeKey, DateTimeWrapper.UtcNow.AddSeconds(properties.DurationSeconds));
        }

        /// <summary>
        /// Seconds until the requirement is met; 0 once it is.
        /// </summary>
        public double RemainingTime
        {
            get { return Math.Max(0, (_endTime - DateTimeWrapper.UtcNow).TotalSeconds); }
        }

        public override bool IsCompleted
        {
            get { return RemainingTime <= 0; }
        }

        /// <summary>
        /// The time requirement of the phase that is met first; null when it has none.
        /// </summary>
        public static FestivalTimeRequirement GetEarliestTimeRequirement(FestivalPhase festivalPhase)
        {
            return festivalPhase.Requirements.OfType<FestivalTimeRequirement>().OrderBy(r => r._endTime).FirstOrDefault();
        }

        /// <summary>
        /// The time requirement of the phase that is met last; null when it has none.
        /// </summary>
        public static FestivalTimeRequirement GetLatestTimeRequirement(FestivalPhase festivalPhase)
        {
            return festivalPhase.Requirements.OfType<FestivalTimeRequirement>().OrderBy(r => r._endTime).LastOrDefault();
        }

        public override StorageDictionary Serialize()
        {
            var storage = base.Serialize();
            storage.Set(EndTimeKey, _endTime);
            return storage;
        }
    }
}

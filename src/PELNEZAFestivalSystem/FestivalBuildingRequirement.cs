/*
 * Base for requirements on the festival's building on the current island. Subclasses supply
 * IsCompleted, and UpdateCompletion, which the festival calls each frame, fires the
 * completion-changed event only when the result differs from the last seen.
 */
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// A requirement on the festival's building (Props.BuildingName) on the player's island. The
    /// festival checks it every frame, and it tells when its completion changes.
    /// </summary>
    public abstract class FestivalBuildingRequirement : FestivalPhaseTransitionRequirement
    {
        /// <summary>
        /// Not saved, so it starts false after construction or load, and a requirement already met
        /// fires once at its first check.
        /// </summary>
        private bool _wasCompleted;

        protected FestivalBuildingRequirement(FestivalBuildingRequirementProperties properties, FestivalPhase festivalPhase) : base(properties, festivalPhase)
        {
            Props = properties;
        }

        protected FestivalBuildingRequirement(StorageDictionary storage, FestivalBuildingRequirementProperties properties) : base(storage, properties)
        {
            Props = properties;
        }

        public FestivalBuildingRequirementProperties Props { get; private set; }

        protected CityIsland CurrentIsland
        {
            get { return CityIsland.Current; }
        }

        protected bool IsFestivalBuilding(PELNEZABuilding building)
        {
            return building.CachedName == Props.BuildingName;
        }

        public void UpdateCompletion()
        {
            var completed = IsCompleted;
            if (completed == _wasCompleted)
                return;
            // Set before firing, because the handler runs the festival's Update, which calls
            // UpdateCompletion again and must then see no change.
            _wasCompleted = completed;
            FireRequirementCompletionChangedEvent();
        }
    }
}

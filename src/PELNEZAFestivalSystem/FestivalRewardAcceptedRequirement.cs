/*
 * A transition requirement whose whole state is one saved flag. AcceptReward sets the flag and
 * fires the completion-changed event, so listeners re-check the transitions. Nothing in this class
 * sets the flag back to false.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Met once the player has accepted the festival's reward.
    /// </summary>
    public class FestivalRewardAcceptedRequirement : FestivalPhaseTransitionRequirement
    {
        private const string AcceptedKey = "Accepted";

        /// <summary>
        /// False until AcceptReward is called; restored from the save.
        /// </summary>
        private bool _accepted;

        public FestivalRewardAcceptedRequirement(FestivalRewardAcceptedRequirementProperties properties, FestivalPhase festivalPhase) : base(properties, festivalPhase)
        {
        }

        public FestivalRewardAcceptedRequirement(StorageDictionary storage, FestivalRewardAcceptedRequirementProperties properties) : base(storage, properties)
        {
            _accepted = storage.Get(AcceptedKey, false);
        }

        public override bool IsCompleted
        {
            get { return _accepted; }
        }

        public void AcceptReward()
        {
            _accepted = true;
            // The event fires after the flag is set, so listeners already read IsCompleted as
            // true.
            FireRequirementCompletionChangedEvent();
        }

        public override StorageDictionary Serialize()
        {
            var storage = base.Serialize();
            storage.Set(AcceptedKey, _accepted);
            return storage;
        }
    }
}

/*
 * Builds a phase's activities and transition requirements from its balance properties, either
 * fresh at phase entry or from a save, and reports which transition is complete. The fresh
 * constructor stamps StartTime, applies the phase's wallet caps, and creates activities plus one
 * requirement list per transition through the two factories. The restoring constructor reads the
 * same objects back, then resolves their festival and phase dependencies, because restored objects
 * are built without them. Each requirement list keeps the index of its transition in
 * Props.Transitions, and CompletedTransition depends on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// One running phase of a festival: its activities and, for each transition, the requirements
    /// that lead on. Entering a phase puts its wallet caps in force. Its notifications count from
    /// its start.
    /// </summary>
    public class FestivalPhase : ICanSerialize, IHaveFestivalNotifications
    {
        /// <summary>
        /// Save keys written by Serialize and read by the restoring constructor.
        /// </summary>
        private const string PhaseBaseKey = "PhaseBaseKey";
        private const string StartTimeKey = "StartTime";
        private const string FestivalActivitiesKey = "FestivalActivities";
        private const string TransitionRequirementsKey = "TransitionRequirements";

        private readonly List<FestivalActivity> _activities;
        /// <summary>
        /// One list per entry of Props.Transitions, in the same order.
        /// </summary>
        private readonly List<FestivalPhaseTransitionRequirement>[] _transitionRequirements;

        public FestivalPhase(FestivalPhaseProperties props, Festival festival)
        {
            Props = props;
            Festival = festival;
            StartTime = DateTimeWrapper.UtcNow;
            // The caps are set only when a phase is entered fresh; restoring does not call
            // SetCaps.
            festival.Wallet.SetCaps(props.WalletSoftCap, props.WalletHardCap);
            _activities = props.Activities.Select(a => FestivalActivityFactory.Instance.CreateActivity(a, festival)).ToList();
            _transitionRequirements = props.Transitions
                .Select(t => t.Requirements.Select(r => FestivalPhaseTransitionRequirementFactory.Instance.CreatePhaseTransitionRequirement(r, festival, this)).ToList())
                .ToArray();
        }

        public FestivalPhase(StorageDictionary storage, Properties properties, Festival festival)
        {
            // The properties are looked up by the saved base key, or by "unknown" when the key is
            // missing.
            Props = properties.GetProperties<FestivalPhaseProperties>(storage.Get(PhaseBaseKey, "unknown"));
            Festival = festival;
            // A missing start time falls back to now, so notifications then count from the load.
            StartTime = storage.GetDateTime(StartTimeKey, DateTimeWrapper.UtcNow);
            _activities = storage.GetModels(FestivalActivitiesKey, s => FestivalActivityFactory.Instance.CreateActivity(s, properties));
            // Restored activities are created from storage alone and get the festival afterwards.
            _activities.ForEach(a => FestivalActivityFactory.Instance.ResolveFestivalActivityDependencies(a, festival));
            // Each saved inner entry is read as a Dictionary<string, object> and wrapped in a
            // StorageDictionary for the factory.
            _transitionRequirements = storage.GetList<List<object>>(TransitionRequirementsKey)
                .Select(list => list.Select(values => FestivalPhaseTransitionRequirementFactory.Instance.CreatePhaseTransitionRequirement(new StorageDictionary((Dictionary<string, object>)values), properties)).ToList())
                .ToArray();
            // This has to run after the array is filled, since Requirements reads it.
            foreach (var requirement in Requirements)
                FestivalPhaseTransitionRequirementFactory.Instance.ResolvePhaseTransitionRequirementDependencies(requirement, festival, this);
        }

        public FestivalPhaseProperties Props { get; private set; }

        public Festival Festival { get; private set; }

        public DateTime StartTime { get; private set; }

        public IEnumerable<FestivalPhaseTransitionRequirement> Requirements
        {
            // Flattens all lists in transition order, so GetFirstRequirement searches transition
            // by transition.
            get { return _transitionRequirements.SelectMany(r => r); }
        }

        /// <summary>
        /// The first transition whose requirements are all met; null while there is none.
        /// </summary>
        public FestivalPhaseTransitionProperties CompletedTransition
        {
            get
            {
                // Worked example: with transitions [met, unmet] and [met], the index is 1 and
                // Props.Transitions[1] is returned. A transition with an empty list counts as met,
                // because All is true on no elements.
                var index = Array.FindIndex(_transitionRequirements, list => list.All(r => r.IsCompleted));
                return index < 0 ? null : Props.Transitions[index];
            }
        }

        public T GetFirstActivity<T>(Predicate<T> match = null) where T : FestivalActivity
        {
            // Without a match this is the first activity of that type in props order.
            return _activities.OfType<T>().FirstOrDefault(a => match == null || match(a));
        }

        public T GetFirstRequirement<T>(Predicate<T> match = null) where T : FestivalPhaseTransitionRequirement
        {
            return Requirements.OfType<T>().FirstOrDefault(r => match == null || match(r));
        }

        public IFestivalNotification[] GetNotifications<TTranslationArg>(CreateFestivalNotification createFestivalNotification, ILocalizer<TTranslationArg> localizer)
        {
            // Notification times are counted from StartTime.
            return FestivalNotificationProperties.CreateNotifications(Props.Notifications, StartTime, createFestivalNotification, localizer);
        }

        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            storage.Set(PhaseBaseKey, Props.BaseKey);
            storage.Set(StartTimeKey, StartTime);
            storage.Set(FestivalActivitiesKey, _activities);
            // Saved as nested lists that mirror the transitions, as the restoring constructor
            // reads them.
            storage.Set(TransitionRequirementsKey, _transitionRequirements);
            return storage;
        }
    }
}

/*
 * A festival phase: its outgoing transitions, optional activities, notifications, tags and wallet
 * caps. Each transition may hold a further FestivalPhaseProperties, so phases form a tree rooted
 * at a festival's start phase. NumberOfStars derives a 0–3 star count from the tags,
 * CollectRequirements gathers typed requirements across all transitions, and CollectChildren walks
 * the tree depth-first to list the phases below.
 */
using PELNEZA;

using MiniJSON;

using System;
using System.Collections.Generic;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalPhase", false)]
    public class FestivalPhaseProperties : BaseProperties
    {
        private const string PhaseTransitionsKey = "phaseTransitions";
        private const string ActivitiesKey = "phaseActivities";
        private const string NotificationsKey = "notifications";
        private const string PhaseTagsKey = "phaseTags";
        private const string WalletHardCapKey = "walletHardCap";
        private const string WalletSoftCapKey = "walletSoftCap";

        /// <summary>
        /// Maps the four end-phase tags to 0–3 stars; other tags have no entry and NumberOfStars
        /// skips them.
        /// </summary>
        readonly Dictionary<FestivalPhaseTag, int> PhaseTagToNumberOfStars = new Dictionary<FestivalPhaseTag, int>()
        {
            { FestivalPhaseTag.EndPhase0Stars, 0 },
            { FestivalPhaseTag.EndPhase1Stars, 1 },
            { FestivalPhaseTag.EndPhase2Stars, 2 },
            { FestivalPhaseTag.EndPhase3Stars, 3 },
        };

        public FestivalPhaseProperties(Properties properties, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            Transitions = GetPropertiesList<FestivalPhaseTransitionProperties>(PhaseTransitionsKey, properties, false);
            Activities = GetPropertiesList<FestivalActivityProperties>(ActivitiesKey, properties, true);
            Notifications = GetPropertiesList<FestivalNotificationProperties>(NotificationsKey, properties, true);
            // Tags are read from a list of strings, per ParseType, into the enum array.
            PhaseTags = GetEnumList<FestivalPhaseTag>(PhaseTagsKey, true);
            WalletHardCap = GetProperty<FestivalCurrencies>(WalletHardCapKey, null, true);
            WalletSoftCap = GetProperty<FestivalCurrencies>(WalletSoftCapKey, null, true);
        }

        [BalanceProperty(PhaseTransitionsKey)]
        public FestivalPhaseTransitionProperties[] Transitions { get; private set; }
        [BalanceProperty(ActivitiesKey, RequiredKey = false)]
        public FestivalActivityProperties[] Activities { get; private set; }
        [BalanceProperty(NotificationsKey, RequiredKey = false)]
        public FestivalNotificationProperties[] Notifications { get; private set; }
        [BalanceProperty(PhaseTagsKey, RequiredKey = false, ParseType = typeof(List<string>))]
        public FestivalPhaseTag[] PhaseTags { get; private set; }
        [BalanceProperty(WalletHardCapKey, RequiredKey = false)]
        public FestivalCurrencies WalletHardCap { get; private set; }
        [BalanceProperty(WalletSoftCapKey, RequiredKey = false)]
        public FestivalCurrencies WalletSoftCap { get; private set; }

        /// <summary>
        /// Returns the stars of the first tag in PhaseTags that has a mapping, so order settles
        /// conflicts: an unmapped tag followed by EndPhase2Stars and EndPhase3Stars gives 2; with
        /// no end-phase tag the result is 0, the same as EndPhase0Stars.
        /// </summary>
        public int NumberOfStars
        {
            get
            {
                var festivalPhaseTags = PhaseTags;
                int numFestivalPhaseTags = festivalPhaseTags.Length;
                for (int i = 0; i < numFestivalPhaseTags; i++)
                {
                    if (PhaseTagToNumberOfStars.ContainsKey(festivalPhaseTags[i]))
                    {
                        return PhaseTagToNumberOfStars[festivalPhaseTags[i]];
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Concatenates each transition's matching requirements in transition order into a new
        /// list; a null match keeps every requirement of type T.
        /// </summary>
        public List<T> CollectRequirements<T>(Predicate<T> match = null) where T : FestivalPhaseTransitionRequirementProperties
        {
            var outRequirements = new List<T>();

            var numTransitions = Transitions.Length;
            for (int i = 0; i < numTransitions; i++)
            {
                outRequirements.AddRange(Transitions[i].CollectRequirements<T>(match));
            }

            return outRequirements;
        }

        /// <summary>
        /// Pre-order depth-first walk: for each transition that has a NextPhase and passes match,
        /// it adds that phase and then everything below it. Transitions to B and C, where B leads
        /// on to D, yield [B, D, C]; the phase itself is never included.
        /// </summary>
        public List<FestivalPhaseProperties> CollectChildren(Predicate<FestivalPhaseTransitionProperties> match)
        {
            var outChildren = new List<FestivalPhaseProperties>();

            var numTransitions = Transitions.Length;
            for (int i = 0; i < numTransitions; i++)
            {
                // The null check runs first, so match only sees transitions that lead somewhere.
                if (Transitions[i].NextPhase != null
                    && match(Transitions[i]))
                {
                    var nextPhase = Transitions[i].NextPhase;
                    outChildren.Add(nextPhase);
                    outChildren.AddRange(nextPhase.CollectChildren(match));
                }
            }

            return outChildren;
        }
    }
}

/*
 * A transition out of a phase: an optional next phase, the required list of requirements, and an
 * optional analytics event name capped at 40 characters. CollectRequirements filters the
 * requirements by runtime type and an optional predicate, and
 * FestivalPhaseProperties.CollectRequirements combines these results across a phase's transitions.
 */
using PELNEZA;

using MiniJSON;

using System;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalPhaseTransition", false)]
    public class FestivalPhaseTransitionProperties : BaseProperties
    {
        private const string NextPhaseKey = "nextPhase";
        private const string RequirementsKey = "requirements";
        private const string AnalyticsEventNameKey = "analyticsEventName";

        public FestivalPhaseTransitionProperties(Properties properties, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // NextPhase is read as nested FestivalPhaseProperties; CollectChildren treats a null
            // NextPhase as the end of a branch.
            NextPhase = GetProperties<FestivalPhaseProperties>(NextPhaseKey, properties, true);
            Requirements = GetPropertiesList<FestivalPhaseTransitionRequirementProperties>(RequirementsKey, properties, false);
            AnalyticsEventName = GetProperty<string>(AnalyticsEventNameKey, string.Empty, true);
            // Same 40-character cap as FestivalExchangeProperties: a longer name is logged and
            // replaced with an empty string.
            if (AnalyticsEventName.Length > 40)
            {
                UnityEngine.Debug.LogErrorFormat("Event name '{0}' is too long (expected {1}, found {2}). - Clearing name to avoid conflicts.", AnalyticsEventName, 40, AnalyticsEventName.Length);
                AnalyticsEventName = string.Empty;
            }
        }

        [BalanceProperty(NextPhaseKey, RequiredKey = false)]
        public FestivalPhaseProperties NextPhase { get; private set; }
        [BalanceProperty(RequirementsKey)]
        public FestivalPhaseTransitionRequirementProperties[] Requirements { get; private set; }
        [BalanceProperty(AnalyticsEventNameKey, RequiredKey = false)]
        public string AnalyticsEventName { get; private set; }

        public System.Collections.Generic.List<T> CollectRequirements<T>(Predicate<T> match = null) where T : FestivalPhaseTransitionRequirementProperties
        {
            var outRequirements = new System.Collections.Generic.List<T>();
            var numRequirements = Requirements.Length;

            for (int i = 0; i < numRequirements; i++)
            {
                // Keeps requirements whose runtime type is T or derives from it, so with T as
                // FestivalDeliveryRequirementProperties any building requirement is skipped;
                // match, when given, runs only after this type check.
                if (Requirements[i] is T)
                {
                    if (match == null || match((T)Requirements[i]))
                    {
                        outRequirements.Add((T)Requirements[i]);
                    }
                }
            }

            return outRequirements;
        }
    }
}

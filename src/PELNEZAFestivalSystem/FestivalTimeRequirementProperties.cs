/*
 * Reads the time requirement's duration in seconds from balance data, under the "festivalTimeReq"
 * type that the requirement factory pairs with FestivalTimeRequirement.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Requirement that a time has passed since the phase began.
    /// </summary>
    [BalancePropertyClass("festivalTimeReq", false)]
    public class FestivalTimeRequirementProperties : FestivalPhaseTransitionRequirementProperties
    {
        private const string DurationSecondsKey = "durationSeconds";

        public FestivalTimeRequirementProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // Read as a double under the same key that the BalanceProperty attribute on
            // DurationSeconds names.
            DurationSeconds = GetProperty<double>(DurationSecondsKey, 0, false);
        }

        [BalanceProperty(DurationSecondsKey)]
        public double DurationSeconds { get; private set; }
    }
}

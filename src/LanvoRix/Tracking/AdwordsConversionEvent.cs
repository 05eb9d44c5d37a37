/*
 * Builds a GoogleConversion from the id and label given at construction when the requested event
 * is one, and returns null otherwise.
 */
using System.Collections.Generic;

namespace LanvoRix.Tracking
{
    public class AdwordsConversionEvent : IGameEvent
    {
        private readonly string _adwordsId;
        private readonly string _adwordsLabel;

        public AdwordsConversionEvent(string adwordsId, string adwordsLabel)
        {
            _adwordsId = adwordsId;
            _adwordsLabel = adwordsLabel;
        }

        public ITrackingEvent Convert(ITrackingEvent type)
        {
            // Only the argument's runtime type is checked, and none of its fields are copied.
            if (type is GoogleConversion)
                return new GoogleConversion(_adwordsId, _adwordsLabel, "1.0", true);

            return null;
        }

        public List<ITrackingEvent> ConvertToMany(ITrackingEvent type)
        {
            // Returns null for every input, including a GoogleConversion.
            return null;
        }
    }
}

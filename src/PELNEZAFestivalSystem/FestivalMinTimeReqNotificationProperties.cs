/*
 * A festival notification that also carries a required time unit, read as a TimeUnitType enum;
 * every other field comes from FestivalNotificationProperties.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalMinTimeReqNotification", false)]
    public class FestivalMinTimeReqNotificationProperties : FestivalNotificationProperties
    {
        private const string TimeUnitKey = "timeUnit";

        public FestivalMinTimeReqNotificationProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            TimeUnit = GetEnum<TimeUnitType>(TimeUnitKey, false);
        }

        [BalanceProperty(TimeUnitKey)]
        public TimeUnitType TimeUnit { get; private set; }
    }
}

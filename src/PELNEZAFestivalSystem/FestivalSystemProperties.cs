/*
 * Root of the festival balance data, holding the required list of festivals, each a
 * FestivalProperties with its own start phase and phase tree; its class attribute passes true
 * where every other class here passes false.
 */
using PELNEZA;

using MiniJSON;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalSystem", true)]
    public class FestivalSystemProperties : BaseProperties
    {
        private const string FestivalsKey = "festivals";

        public FestivalSystemProperties(Properties properties, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            FestivalProperties = GetPropertiesList<FestivalProperties>(FestivalsKey, properties, false);
        }

        [BalanceProperty(FestivalsKey)]
        public FestivalProperties[] FestivalProperties { get; private set; }
    }
}

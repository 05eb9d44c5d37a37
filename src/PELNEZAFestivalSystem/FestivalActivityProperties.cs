/*
 * Abstract property class for festival activities, tagged "festivalActivity", whose constructor
 * passes the dictionary and base key unchanged to BaseProperties.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalActivity", skipNullCheck: false)]
    public abstract class FestivalActivityProperties : BaseProperties
    {
        public FestivalActivityProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey) { }
    }
}

/*
 * Phase-transition requirement made of a list of deliveries, a delivery number and an optional
 * broken attraction. The constructor also totals the currencies of all deliveries into Currencies,
 * which is derived in code and has no balance key of its own.
 */
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalDeliveryReq", false)]
    public class FestivalDeliveryRequirementProperties : FestivalPhaseTransitionRequirementProperties
    {
        private const string RequirementsKey = "requirements";
        private const string DeliveryNumberKey = "deliveryNumber";
        private const string BrokenAttractionKey = "brokenAttraction";

        public FestivalDeliveryRequirementProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            Deliveries = GetPropertiesList<FestivalDeliveryProperties>(RequirementsKey, props, false);
            DeliveryNumber = GetProperty<int>(DeliveryNumberKey, 0, false);
            // Starts from an empty FestivalCurrencies and adds each delivery's Currency with +=,
            // so an empty delivery list leaves the total empty.
            Currencies = new FestivalCurrencies();
            for (int i = 0, numDeliveries = Deliveries.Length; i < numDeliveries; i++)
            {
                Currencies += Deliveries[i].Currency;
            }
            // Read only when the key exists; otherwise BrokenAttraction keeps the null default its
            // nullable type allows.
            if (HasProperty(BrokenAttractionKey))
            {
                BrokenAttraction = GetEnum<FestivalBuildingChildType>(BrokenAttractionKey, false);
            }
        }

        [BalanceProperty(RequirementsKey)]
        public FestivalDeliveryProperties[] Deliveries { get; private set; }
        [BalanceProperty(DeliveryNumberKey)]
        public int DeliveryNumber { get; private set; }
        [BalanceProperty(BrokenAttractionKey)]
        public FestivalBuildingChildType? BrokenAttraction { get; private set; }
        public FestivalCurrencies Currencies { get; private set; }
    }
}

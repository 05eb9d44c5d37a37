/*
 * Token generator activity: a building name, the profit it yields as a FestivalCurrency, and a
 * production time in seconds. All three keys are required.
 */
using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalTokenGenerator", false)]
    public class FestivalTokenGeneratorProperties : FestivalActivityProperties
    {
        private const string BuildingNameKey = "buildingName";
        private const string ProfitKey = "profit";
        private const string ProductionTimeSecondsKey = "productionTimeSeconds";

        public FestivalTokenGeneratorProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // Fallbacks are "unknown" for the building name and 50 seconds for production time,
            // against 30 seconds in FestivalCommercialConversionProperties.
            BuildingName = GetProperty<string>(BuildingNameKey, "unknown", false);
            Profit = GetProperty<FestivalCurrency>(ProfitKey, null, false);
            ProductionTimeSeconds = GetProperty<int>(ProductionTimeSecondsKey, 50, false);
        }

        [BalanceProperty(BuildingNameKey)]
        public string BuildingName { get; private set; }
        [BalanceProperty(ProfitKey)]
        public FestivalCurrency Profit { get; private set; }
        [BalanceProperty(ProductionTimeSecondsKey)]
        public int ProductionTimeSeconds { get; private set; }
    }
}

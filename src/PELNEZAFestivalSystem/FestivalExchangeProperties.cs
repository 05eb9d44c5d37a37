/*
 * One gold-for-tokens exchange: a gold cost as Currencies, the tokens granted as a
 * FestivalCurrency, and an analytics event name. At load time a name longer than 40 characters is
 * logged as an error and emptied.
 */
using PELNEZA;

using LanvoRix;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalExchange", false)]
    public class FestivalExchangeProperties : BaseProperties
    {
        private const string GoldCostKey = "goldCost";
        private const string TokensKey = "tokens";
        private const string AnalyticsEventNameKey = "analyticsEventName";

        public FestivalExchangeProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            GoldCost = GetProperty<Currencies>(GoldCostKey, null, false);
            Tokens = GetProperty<FestivalCurrency>(TokensKey, null, false);
            AnalyticsEventName = GetProperty<string>(AnalyticsEventNameKey, string.Empty, false);
            // A 45-character name logs "expected 40, found 45" and becomes string.Empty; a name of
            // exactly 40 characters is kept.
            if (AnalyticsEventName.Length > 40)
            {
                Debug.LogErrorFormat("Event name '{0}' is too long (expected {1}, found {2}). - Clearing name to avoid conflicts.", AnalyticsEventName, 40, AnalyticsEventName.Length);
                AnalyticsEventName = string.Empty;
            }
        }

        [BalanceProperty(GoldCostKey)]
        public Currencies GoldCost { get; private set; }
        [BalanceProperty(TokensKey)]
        public FestivalCurrency Tokens { get; private set; }
        [BalanceProperty(AnalyticsEventNameKey)]
        public string AnalyticsEventName { get; private set; }
    }
}

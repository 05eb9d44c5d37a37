/*
 * Token exchange activity listing the available exchanges, each a FestivalExchangeProperties with
 * a gold cost and a token amount, read from "exchanges" and registered under
 * "festivalExchangeForTokens".
 */
using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalExchangeForTokens", false)]
    public class FestivalCurrenciesExchangeProperties : FestivalActivityProperties
    {
        private const string ExchangesKey = "exchanges";
        public FestivalCurrenciesExchangeProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            Exchanges = GetPropertiesList<FestivalExchangeProperties>(ExchangesKey, props, false);
        }

        [BalanceProperty(ExchangesKey)]
        public FestivalExchangeProperties[] Exchanges { get; private set; }
    }
}

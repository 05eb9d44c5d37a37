/*
 * Balance data for a commercial building conversion activity: the building, profit and wallet
 * currencies, production time, conversion and optional temporary unlock costs, the speaking
 * character, a cap on conversions, and intro and conversion messages. The constructor reads each
 * key once, passing false for required reads and true for optional ones to match each property's
 * RequiredKey setting. An optional production boost is kept both as a presence flag and as a
 * multiplier that never drops below 1.
 */
using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalCommercialConversion", false)]
    public class FestivalCommercialConversionProperties : FestivalActivityProperties
    {
        private const string BuildingNameKey = "buildingName";
        private const string ProfitCurrencyKey = "profitCurrency";
        private const string WalletCurrencyKey = "walletCurrency";
        private const string ProductionTimeSecondsKey = "productionTimeSeconds";
        private const string TemporaryUnlockCostKey = "temporaryUnlockCost";
        private const string ConversionCostKey = "conversionCost";
        private const string CharacterKey = "character";
        private const string MaxConversionsKey = "maxConversions";
        private const string IntroMessageKey = "introMessage";
        private const string ConversionMessageKey = "conversionMessage";
        private const string ProductionBoostMultiplierKey = "productionBoostMultiplier";

        public FestivalCommercialConversionProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            BuildingName = GetProperty<string>(BuildingNameKey, "unknown", false);
            ProfitCurrency = GetProperty<FestivalCurrency>(ProfitCurrencyKey, null, false);
            WalletCurrency = GetProperty<FestivalCurrency>(WalletCurrencyKey, null, false);
            // Fallback production time is 30 seconds.
            ProductionTimeSeconds = GetProperty<int>(ProductionTimeSecondsKey, 30, false);
            ConversionCost = GetProperty<FestivalCurrency>(ConversionCostKey, null, false);
            TemporaryUnlockCost = GetProperty<FestivalCurrency>(TemporaryUnlockCostKey, null, true);
            Character = GetEnum<FestivalCharacterType>(CharacterKey, false);
            // Optional, with a fallback value of 0.
            MaxConversions = GetProperty<int>(MaxConversionsKey, 0, true);
            IntroMessage = GetProperties<FestivalMessageProperties>(IntroMessageKey, props, false);
            ConversionMessage = GetProperties<FestivalMessageProperties>(ConversionMessageKey, props, false);
            // Taken from the key's presence, not its value, so a configured multiplier of 1.0 or
            // less still reports the boost as available.
            ProductionBoostAvailable = HasProperty(ProductionBoostMultiplierKey);
            // Clamped with Mathf.Max to at least 1: a configured 0.5 becomes 1.0, 2.5 stays 2.5,
            // and the fallback 1.0 applies when the key is missing.
            ProductionBoostMultiplier = Mathf.Max(GetProperty<float>(ProductionBoostMultiplierKey, 1.0f, true), 1.0f);
        }


        /// <summary>
        /// Carries no BalanceProperty attribute; it is set in the constructor from whether the
        /// boost key exists.
        /// </summary>
        public bool ProductionBoostAvailable { get; private set; }

        [BalanceProperty(BuildingNameKey)]
        public string BuildingName { get; private set; }
        [BalanceProperty(ProfitCurrencyKey)]
        public FestivalCurrency ProfitCurrency { get; private set; }
        [BalanceProperty(WalletCurrencyKey)]
        public FestivalCurrency WalletCurrency { get; private set; }
        [BalanceProperty(ProductionTimeSecondsKey)]
        public int ProductionTimeSeconds { get; private set; }
        [BalanceProperty(TemporaryUnlockCostKey, RequiredKey = false)]
        public FestivalCurrency TemporaryUnlockCost { get; private set; }
        [BalanceProperty(ConversionCostKey)]
        public FestivalCurrency ConversionCost { get; private set; }
        [BalanceProperty(CharacterKey, ParseType = typeof(string))]
        public FestivalCharacterType Character { get; private set; }
        [BalanceProperty(MaxConversionsKey, RequiredKey = false)]
        public int MaxConversions { get; private set; }
        [BalanceProperty(IntroMessageKey)]
        public FestivalMessageProperties IntroMessage { get; private set; }
        [BalanceProperty(ConversionMessageKey)]
        public FestivalMessageProperties ConversionMessage { get; private set; }
        [BalanceProperty(ProductionBoostMultiplierKey, RequiredKey = false)]
        public float ProductionBoostMultiplier { get; private set; }
    }
}

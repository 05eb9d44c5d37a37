/*
 * One delivery inside a delivery requirement: the character who asks, the currency delivered, and
 * three messages for content, success and helper text. All five keys are required, and the
 * character is parsed as an enum from its string form.
 */
using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalDelivery", false)]
    public class FestivalDeliveryProperties : BaseProperties
    {
        private const string CharacterKey = "character";
        private const string CurrencyKey = "currency";
        private const string ContentMessageKey = "contentMessage";
        private const string SuccessMessageKey = "successMessage";
        private const string HelperMessageKey = "helperMessage";

        public FestivalDeliveryProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            Character = GetEnum<FestivalCharacterType>(CharacterKey, false);
            // FestivalDeliveryRequirementProperties adds this currency from every delivery into
            // its Currencies total.
            Currency = GetProperty<FestivalCurrency>(CurrencyKey, null, false);
            // Each message is a FestivalMessageProperties, whose FormattedMessage resolves the
            // string reference and its parameters as localization keys.
            ContentMessageProperties = GetProperties<FestivalMessageProperties>(ContentMessageKey, props, false);
            SuccessMessageProperties = GetProperties<FestivalMessageProperties>(SuccessMessageKey, props, false);
            HelperMessageProperties = GetProperties<FestivalMessageProperties>(HelperMessageKey, props, false);
        }

        [BalanceProperty(CharacterKey, ParseType = typeof(string))]
        public FestivalCharacterType Character { get; private set; }
        [BalanceProperty(CurrencyKey)]
        public FestivalCurrency Currency { get; private set; }
        [BalanceProperty(ContentMessageKey)]
        public FestivalMessageProperties ContentMessageProperties { get; private set; }
        [BalanceProperty(SuccessMessageKey)]
        public FestivalMessageProperties SuccessMessageProperties { get; private set; }
        [BalanceProperty(HelperMessageKey)]
        public FestivalMessageProperties HelperMessageProperties { get; private set; }
    }
}

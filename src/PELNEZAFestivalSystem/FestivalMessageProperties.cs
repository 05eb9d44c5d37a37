/*
 * A localizable message made of a string reference plus optional parameters, turned into an
 * ILocalizedString by FormattedMessage on every read.
 */
using System.Collections.Generic;

using PELNEZA;
using PELNEZA.Translation;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalMessage", false)]
    public class FestivalMessageProperties : BaseProperties
    {
        private const string StringReferenceKey = "stringReference";
        private const string ParametersKey = "parameters";

        public FestivalMessageProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            StringReference = GetProperty<string>(StringReferenceKey, string.Empty, false);
            Parameters = GetProperty<List<string>>(ParametersKey, new List<string>(), true);
        }

        [BalanceProperty(StringReferenceKey)]
        public string StringReference { get; private set; }
        [BalanceProperty(ParametersKey, RequiredKey = false)]
        public List<string> Parameters { get; private set; }

        public ILocalizedString FormattedMessage
        {
            get
            {
                // Each parameter is wrapped as a localization key, not passed as literal text:
                // reference "r" with parameters ["a", "b"] becomes Format(Key("r"), Key("a"),
                // Key("b")), and ConvertAll builds a new list on each call.
                return Localization.Format(Localization.Key(StringReference), Parameters.ConvertAll(Localization.Key).ToArray());
            }
        }
    }
}

/*
 * Intro-message activity holding an ordered array of character message sequences, each a
 * FestivalCharacterMessageProperties read from the "messageSequences" list.
 */
using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalCharacterDeliveryIntroMessage", false)]
    public class FestivalCharacterDeliveryIntroMessageProperties : FestivalActivityProperties
    {
        private const string MessageSequencesKey = "messageSequences";

        public FestivalCharacterDeliveryIntroMessageProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // props is passed on to the list reader, as every nested-list read in these classes
            // does.
            MessageSequences = GetPropertiesList<FestivalCharacterMessageProperties>(MessageSequencesKey, props, false);
        }

        [BalanceProperty(MessageSequencesKey)]
        public FestivalCharacterMessageProperties[] MessageSequences { get; private set; }
    }
}

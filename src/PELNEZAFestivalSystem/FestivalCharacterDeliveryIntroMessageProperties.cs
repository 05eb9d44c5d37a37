using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Activity holding several character message sequences used as delivery intros; each sequence
    /// is a full character message.
    /// </summary>
    [BalancePropertyClass("festivalCharacterDeliveryIntroMessage", false)]
    public class FestivalCharacterDeliveryIntroMessageProperties : FestivalActivityProperties
    {
        private const string MessagesSequencesKey = "messageSequences";

        public FestivalCharacterDeliveryIntroMessageProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            MessageSequences = GetPropertiesList<FestivalCharacterMessageProperties>(MessagesSequencesKey, props, false);
        }

        [BalanceProperty(MessagesSequencesKey)]
        public FestivalCharacterMessageProperties[] MessageSequences { get; private set; }
    }
}

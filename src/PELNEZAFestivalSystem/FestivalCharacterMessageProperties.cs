/*
 * Describes one character's message sequence: who speaks, an optional currency type, the list of
 * messages, and whether the festival popup opens afterwards. ConcattedMessage merges the messages'
 * formatted text into one localized string, rebuilt on every read.
 */
using PELNEZA;
using PELNEZA.Translation;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalCharacterMessage", false)]
    public class FestivalCharacterMessageProperties : FestivalActivityProperties
    {
        private const string CharacterKey = "character";
        private const string CurrencyTypeKey = "currencyType";
        private const string MessagesKey = "messages";
        private const string OpenFestivalPopupAfterMessagesKey = "openFestivalPopupAfterMessages";

        public FestivalCharacterMessageProperties(Properties props, CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            Character = GetEnum<FestivalCharacterType>(CharacterKey, false);
            // The true flag marks the currency type as optional, matching RequiredKey = false on
            // its property; OpenFestivalPopupAfterMessages follows the same pairing, with false as
            // its fallback.
            CurrencyType = GetEnum<FestivalCurrencyType>(CurrencyTypeKey, true);
            Messages = GetPropertiesList<FestivalMessageProperties>(MessagesKey, props, false);
            OpenFestivalPopupAfterMessages = GetProperty<bool>(OpenFestivalPopupAfterMessagesKey, false, true);
        }

        [BalanceProperty(CharacterKey, ParseType = typeof(string))]
        public FestivalCharacterType Character { get; private set; }
        [BalanceProperty(CurrencyTypeKey, ParseType = typeof(string), RequiredKey = false)]
        public FestivalCurrencyType CurrencyType { get; private set; }
        [BalanceProperty(MessagesKey)]
        public FestivalMessageProperties[] Messages { get; private set; }
        [BalanceProperty(OpenFestivalPopupAfterMessagesKey, RequiredKey = false)]
        public bool OpenFestivalPopupAfterMessages { get; private set; }

        /// <summary>
        /// Starts from the empty localized string, takes the first message as is, then appends each
        /// later one after a literal newline: messages A, B, C give A, newline, B, newline, C, and
        /// an empty Messages array returns the empty string itself.
        /// </summary>
        public ILocalizedString ConcattedMessage
        {
            get
            {
                var concattedMessage = Localization.EmptyLocalizedString;
                var numMessages = Messages.Length;
                for (int i = 0; i < numMessages; i++)
                {
                    var formattedMessage = Messages[i].FormattedMessage;
                    // Compares by reference against the shared empty string, so while the result
                    // is still that object the next message replaces it instead of being joined
                    // after a newline.
                    if (concattedMessage == Localization.EmptyLocalizedString)
                    {
                        concattedMessage = formattedMessage;
                    }
                    else
                    {
                        concattedMessage = Localization.Concat(concattedMessage, Localization.LiteralNewLineString, formattedMessage);
                    }
                }
                return concattedMessage;
            }
        }
    }
}

using System.Collections.Generic;

using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Notification scheduled a number of seconds after a reference point, with a localized text
    /// and its arguments.
    /// </summary>
    [BalancePropertyClass("festivalNotification", false)]
    public class FestivalNotificationProperties : BaseProperties
    {
        private const string ElapsedSecondsKey = "elapsedSeconds";
        private const string StringReferenceKey = "stringReference";
        private const string StringReferenceArgsKey = "stringReferenceArgs";

        public FestivalNotificationProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // Elapsed seconds is stored as a double and defaults to 0.
            ElapsedSeconds = GetProperty<double>(ElapsedSecondsKey, 0, false);
            StringReference = GetProperty<string>(StringReferenceKey, string.Empty, false);
            // Arguments are optional; an absent key gives an empty array, never null.
            StringReferenceArgs = GetProperty<List<string>>(StringReferenceArgsKey, new List<string>(), true).ToArray();
        }

        [BalanceProperty(ElapsedSecondsKey)]
        public double ElapsedSeconds { get; private set; }
        [BalanceProperty(StringReferenceKey)]
        public string StringReference { get; private set; }
        [BalanceProperty(StringReferenceArgsKey, RequiredKey = false)]
        public string[] StringReferenceArgs { get; private set; }
    }
}

/*
 * One scheduled notification: seconds elapsed from a reference point, a string reference and
 * optional string arguments. The static CreateNotifications turns an array of these into
 * IFestivalNotification objects. It measures each one's remaining time against the current UTC
 * clock, drops those already due, translates the text and passes both to the supplied factory
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELNEZA;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalNotification", false)]
    public class FestivalNotificationProperties : BaseProperties
    {
        private const string ElapsedSecondsKey = "elapsedSeconds";
        private const string StringReferenceKey = "stringReference";
        private const string StringReferenceArgsKey = "stringReferenceArgs";

        public FestivalNotificationProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            ElapsedSeconds = GetProperty<double>(ElapsedSecondsKey, 0, false);
            StringReference = GetProperty<string>(StringReferenceKey, string.Empty, false);
            // Optional arguments are read as a list and copied into an array; the empty-list
            // fallback yields an empty array.
            StringReferenceArgs = GetProperty<List<string>>(StringReferenceArgsKey, new List<string>(), true).ToArray();
        }

        [BalanceProperty(ElapsedSecondsKey)]
        public double ElapsedSeconds { get; private set; }
        [BalanceProperty(StringReferenceKey)]
        public string StringReference { get; private set; }
        [BalanceProperty(StringReferenceArgsKey, RequiredKey = false)]
        public string[] StringReferenceArgs { get; private set; }

        /// <summary>
        /// Each notification at its ElapsedSeconds after the reference point, in seconds from now
        /// by the DateTimeWrapper clock, with its translated text; those whose moment has passed
        /// are left out.
        /// </summary>
        public static IFestivalNotification[] CreateNotifications<TTranslationArg>(FestivalNotificationProperties[] notifications, DateTime referencePoint, CreateFestivalNotification createFestivalNotification, ILocalizer<TTranslationArg> localizer)
        {
            return notifications
                .Select(n => new { Props = n, Seconds = (int)(referencePoint.AddSeconds(n.ElapsedSeconds) - DateTimeWrapper.UtcNow).TotalSeconds })
                .Where(n => n.Seconds > 0)
                .Select(n => createFestivalNotification(n.Seconds, localizer.Translate(n.Props.StringReference, n.Props.StringReferenceArgs.Select(arg => localizer.TranslateArg(arg)).ToArray())))
                .ToArray();
        }
    }
}

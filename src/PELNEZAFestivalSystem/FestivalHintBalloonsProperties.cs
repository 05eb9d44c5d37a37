/*
 * Settings for hint balloons: the interval between event hint balloons in seconds, and the list of
 * balloon hint localization keys. Both keys are required.
 */
using PELNEZA;

using System.Collections.Generic;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalHintBalloons", false)]
    public class FestivalHintBalloonsProperties : FestivalActivityProperties
    {
        private const string NextEventHintBalloonIntervalInSecondsKey = "nextEventHintBalloonIntervalInSeconds";
        private const string BalloonHintLocalizationKeysKey = "balloonHintLocalizationKeys";

        public FestivalHintBalloonsProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // The fallback interval is 60 * 60 = 3600 seconds, one hour, held as a float.
            NextEventHintBalloonIntervalInSeconds = GetProperty<float>(NextEventHintBalloonIntervalInSecondsKey, 60.0f * 60.0f, false);
            // The fallback is a fresh empty list for each instance.
            BalloonHintLocalizationKeys = GetProperty<List<string>>(BalloonHintLocalizationKeysKey, new List<string>(), false);
        }

        [BalanceProperty(NextEventHintBalloonIntervalInSecondsKey)]
        public float NextEventHintBalloonIntervalInSeconds { get; private set; }
        [BalanceProperty(BalloonHintLocalizationKeysKey)]
        public List<string> BalloonHintLocalizationKeys { get; private set; }
    }
}

/*
 * Settings for the hot-air-balloon finding activity: the reward per balloon, a daily limit and a
 * find chance. All three keys are required, each read with a fallback value.
 */
using PELNEZA;


using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalFindHotAirBalloons", false)]
    public class FestivalFindHotAirBalloonsProperties : FestivalActivityProperties
    {
        private const string BalloonRewardKey = "balloonReward";
        private const string DailyBalloonLimitKey = "dailyBalloonLimit";
        private const string FindBalloonChanceKey = "findBalloonChance";

        public FestivalFindHotAirBalloonsProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // Fallbacks are a reward of 1 Token, a daily limit of 1 and a chance value of 0.3.
            BalloonReward = GetProperty<FestivalCurrencies>(BalloonRewardKey, new FestivalCurrencies(FestivalCurrencyType.Token, 1L), false);
            DailyBalloonLimit = GetProperty<int>(DailyBalloonLimitKey, 1, false);
            FindBalloonChance = GetProperty<float>(FindBalloonChanceKey, 0.3f, false);
        }

        [BalanceProperty(BalloonRewardKey)]
        public FestivalCurrencies BalloonReward { get; private set; }
        [BalanceProperty(DailyBalloonLimitKey)]
        public int DailyBalloonLimit { get; private set; }
        [BalanceProperty(FindBalloonChanceKey)]
        public float FindBalloonChance { get; private set; }
    }
}

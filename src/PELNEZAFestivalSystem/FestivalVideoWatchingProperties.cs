/*
 * Video-watching activity: a list of currency rewards and a reward multiplier, both required.
 */
using PELNEZA;

using UnityEngine;

namespace PELNEZAFestivalSystem
{
    [BalancePropertyClass("festivalVideoWatching", false)]
    public class FestivalVideoWatchingProperties : FestivalActivityProperties
    {
        private const string RewardsKey = "rewards";
        private const string RewardMultiplierKey = "rewardMultiplier";

        public FestivalVideoWatchingProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            // Read as a List<FestivalCurrency>, with the generic type inferred from the fallback
            // argument, then copied into an array; the fallback is an empty list, and the
            // multiplier falls back to 1.0.
            Rewards = GetProperty(RewardsKey, new System.Collections.Generic.List<FestivalCurrency>(), false).ToArray();
            RewardMultiplier = GetProperty(RewardMultiplierKey, 1.0f, false);
        }

        [BalanceProperty(RewardsKey)]
        public FestivalCurrency[] Rewards { get; private set; }
        [BalanceProperty(RewardMultiplierKey)]
        public float RewardMultiplier { get; private set; }
    }
}

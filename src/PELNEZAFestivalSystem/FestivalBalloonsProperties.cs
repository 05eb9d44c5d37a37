using System.Collections.Generic;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Currency balloons that fly over the city during a phase: the reward of each, in order.
    /// </summary>
    [BalancePropertyClass("festivalBalloons", false)]
    public class FestivalBalloonsProperties : FestivalActivityProperties
    {
        private const string BalloonRewardsKey = "balloonRewards";

        public FestivalBalloonsProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey)
        {
            BalloonRewards = GetProperty(BalloonRewardsKey, new List<FestivalCurrency>(), false).ToArray();
        }

        [BalanceProperty(BalloonRewardsKey)]
        public FestivalCurrency[] BalloonRewards { get; private set; }
    }
}

/*
 * FestivalBalloons keeps the phase's unpaid rewards in a list. CreateBalloon wraps the first
 * reward in a FestivalCurrencyBalloon, and that balloon's Collect reports back, which removes the
 * reward and pays it into the wallet. Any amount the wallet returns unpaid goes to the end of the
 * list for a later balloon. The list is saved as one currency dictionary per reward and read back
 * on load.
 */
using System.Collections.Generic;
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The phase's currency balloons: each reward comes as one balloon, which pays it into the
    /// wallet once when tapped; what does not fit stays for a later balloon.
    /// </summary>
    public class FestivalBalloons : FestivalActivity
    {
        private readonly List<FestivalCurrency> _remainingBalloonRewards;

        public FestivalBalloons(FestivalBalloonsProperties props) : base(props)
        {
            Props = props;
            // Copies the configured rewards, so paying them out never changes the properties.
            _remainingBalloonRewards = props.BalloonRewards.ToList();
        }

        public FestivalBalloons(StorageDictionary storage, FestivalBalloonsProperties props) : base(storage, props)
        {
            Props = props;
            // Uses the same key that Serialize writes. Each dictionary holds one currency, and its
            // first currency is taken.
            _remainingBalloonRewards = storage.GetList<Dictionary<string, object>>(FestivalHintBalloons.RemainingBalloonRewardsKey)
                .Select(amounts => FestivalCurrencies.FromDictionary(amounts).GetCurrency(0)).ToList();
        }

        public override FestivalActivityType Type => FestivalActivityType.Balloons;

        public FestivalBalloonsProperties Props { get; private set; }

        public int RemainingBalloons { get { return _remainingBalloonRewards.Count; } }

        /// <summary>
        /// A balloon with the next reward; null when none is left.
        /// </summary>
        public Balloon CreateBalloon(FestivalWallet wallet)
        {
            // Always uses the first reward and leaves it in the list until collected, so two calls
            // before a collect give balloons with the same reward.
            return RemainingBalloons == 0 ? null : new FestivalCurrencyBalloon(this, _remainingBalloonRewards[0], wallet);
        }

        internal void OnBalloonCollected(FestivalCurrency reward, FestivalWallet wallet)
        {
            // When no remaining reward equals this one, for example after an earlier collect
            // already took it, nothing is paid.
            if (!_remainingBalloonRewards.Remove(reward))
                return;
            var leftOver = wallet.Earn(reward, this);
            // For example, with a reward of 50 of which the wallet takes 30, the remaining 20 goes
            // back at the end of the list.
            if (leftOver.Amount > 0)
                _remainingBalloonRewards.Add(leftOver);
        }

        public override StorageDictionary Serialize()
        {
            var storage = base.Serialize();
            // Each reward is wrapped in a FestivalCurrencies to get its dictionary, the same shape
            // that the storage constructor reads back with GetCurrency(0).
            storage.Set(FestivalHintBalloons.RemainingBalloonRewardsKey, _remainingBalloonRewards.Select(c => (new FestivalCurrencies() + c).ToDictionary()).ToList());
            return storage;
        }
    }

    /// <summary>
    /// A balloon that carries festival currency.
    /// </summary>
    public class FestivalCurrencyBalloon : Balloon
    {
        private readonly FestivalBalloons _balloons;
        private readonly FestivalWallet _wallet;

        /// <summary>
        /// The base is given the festival-currency icon and speech balloon types.
        /// </summary>
        public FestivalCurrencyBalloon(FestivalBalloons balloons, FestivalCurrency reward, FestivalWallet wallet)
            : base(PELNEZAEnums.GridTileIconType.FestivalCurrencyBalloon, PELNEZAEnums.SpeechBalloonType.FestivalCurrency)
        {
            _balloons = balloons;
            _wallet = wallet;
            Reward = reward;
        }

        public FestivalCurrency Reward { get; private set; }

        public override void Collect()
        {
            // The base Collect runs before the reward is paid.
            base.Collect();
            _balloons.OnBalloonCollected(Reward, _wallet);
        }
    }
}

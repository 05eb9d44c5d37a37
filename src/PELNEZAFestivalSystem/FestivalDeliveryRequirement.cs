using System;
using System.Linq;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// Met once the player has handed over the currencies of all its deliveries from the wallet.
    /// </summary>
    public class FestivalDeliveryRequirement : FestivalPhaseTransitionRequirement
    {
        private const string DeliveredKey = "Delivered";

        private bool _delivered;

        public FestivalDeliveryRequirement(FestivalDeliveryRequirementProperties properties, FestivalPhase festivalPhase) : base(properties, festivalPhase)
        {
            Props = properties;
        }

        public FestivalDeliveryRequirement(StorageDictionary storage, FestivalDeliveryRequirementProperties properties) : base(storage, properties)
        {
            Props = properties;
            _delivered = storage.Get(DeliveredKey, false);
        }

        public FestivalDeliveryRequirementProperties Props { get; private set; }

        public override bool IsCompleted
        {
            get { return _delivered; }
        }

        private FestivalWallet Wallet
        {
            get { return FestivalPhase.Festival.Wallet; }
        }

        public bool HasRequiredDeliveryCurrencies
        {
            get { return Wallet.CanSpend(Props.Currencies); }
        }

        /// <summary>
        /// The share of the required currencies the wallet holds, from 0 to 1; 1 once delivered.
        /// </summary>
        public float DeliveryCompletionPercentage
        {
            get
            {
                var required = Enumerable.Range(0, Props.Currencies.KeyCount).Select(Props.Currencies.GetCurrency).ToList();
                var total = required.Sum(c => c.Amount);
                if (_delivered || total == 0)
                    return 1f;
                return (float)required.Sum(c => Math.Min(c.Amount, Wallet.GetValue(c.FestivalCurrencyType))) / total;
            }
        }

        /// <summary>
        /// Spends the required currencies and completes the requirement, which may move the
        /// festival to its next phase at once; false when delivered already or the wallet is short.
        /// </summary>
        public bool Deliver()
        {
            if (_delivered || !Wallet.Spend(Props.Currencies, this))
                return false;
            _delivered = true;
            FireRequirementCompletionChangedEvent();
            return true;
        }

        public override StorageDictionary Serialize()
        {
            var storage = base.Serialize();
            storage.Set(DeliveredKey, _delivered);
            return storage;
        }
    }
}

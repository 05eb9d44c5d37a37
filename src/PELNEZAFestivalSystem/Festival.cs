using System.Linq;
using LanvoRix;
using PELNEZA;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// A running festival: its wallet and current phase. It moves on through the first transition
    /// of the phase whose requirements are all met and ends at a transition with no next phase.
    /// </summary>
    public class Festival : ICanSerialize
    {
        private const string FestivalBaseKey = "FestivalBaseKey";
        private const string WalletKey = "Wallet";
        private const string CurrentPhaseKey = "CurrentPhase";

        public delegate void FestivalPhaseChangedEventHandler(Festival festival, FestivalPhase oldPhase, FestivalPhase newPhase);

        public delegate void FestivalStoppedEventHandler(Festival festival);

        public event FestivalPhaseChangedEventHandler FestivalPhaseChangedEvent;

        public event FestivalStoppedEventHandler FestivalStoppedEvent;

        /// <summary>
        /// A new festival with its initial wallet; Start enters its first phase.
        /// </summary>
        public Festival(FestivalProperties props)
        {
            Props = props;
            Wallet = new FestivalWallet(props.InitialWalletCurrency);
        }

        public Festival(StorageDictionary storage, Properties properties)
        {
            Props = properties.GetProperties<FestivalProperties>(storage.Get(FestivalBaseKey, "unknown"));
            Wallet = new FestivalWallet(storage.GetStorageDict(WalletKey));
            if (storage.Contains(CurrentPhaseKey))
                SetPhase(new FestivalPhase(storage.GetStorageDict(CurrentPhaseKey), properties, this));
        }

        public FestivalProperties Props { get; private set; }

        public FestivalWallet Wallet { get; private set; }

        public FestivalPhase CurrentPhase { get; private set; }

        public bool IsActive
        {
            get { return CurrentPhase != null; }
        }

        /// <summary>
        /// The stars of the end phase the festival has reached (0 before one).
        /// </summary>
        public int NumberOfStars
        {
            get { return IsActive ? CurrentPhase.Props.NumberOfStars : 0; }
        }

        /// <summary>
        /// The cash the wallet's leftovers are worth, at the festival's rate for each currency.
        /// </summary>
        public Currencies WalletReward
        {
            get
            {
                var balance = Wallet.Balance;
                var ratio = Props.WalletLeftOversToCashRewardRatio;
                return new Currencies("Cash", Enumerable.Range(0, balance.KeyCount).Select(balance.GetCurrency).Sum(c => c.Amount * ratio.GetValue(c.FestivalCurrencyType)));
            }
        }

        public void Start()
        {
            ChangePhase(new FestivalPhase(Props.StartPhase, this));
        }

        /// <summary>
        /// Ends the festival where it is; nothing happens when it has ended already.
        /// </summary>
        public void Stop()
        {
            if (!IsActive)
                return;
            ChangePhase(null);
            if (FestivalStoppedEvent != null)
                FestivalStoppedEvent(this);
        }

        /// <summary>
        /// Follows met transitions; time and building requirements are met without telling, so this
        /// runs every frame.
        /// </summary>
        public void Update()
        {
            if (IsActive)
                foreach (var requirement in CurrentPhase.Requirements.OfType<FestivalBuildingRequirement>().ToList())
                    requirement.UpdateCompletion();
            var transition = IsActive ? CurrentPhase.CompletedTransition : null;
            if (transition == null)
                return;
            if (!string.IsNullOrEmpty(transition.AnalyticsEventName))
                Analytics.LogEvent(transition.AnalyticsEventName);
            if (transition.NextPhase == null)
                Stop();
            else
                ChangePhase(new FestivalPhase(transition.NextPhase, this));
            Update();
        }

        private void ChangePhase(FestivalPhase newPhase)
        {
            var oldPhase = CurrentPhase;
            if (oldPhase != null)
                foreach (var requirement in oldPhase.Requirements)
                    requirement.RequirementCompletionChangedEvent -= OnRequirementCompletionChanged;
            SetPhase(newPhase);
            if (FestivalPhaseChangedEvent != null)
                FestivalPhaseChangedEvent(this, oldPhase, newPhase);
        }

        private void SetPhase(FestivalPhase phase)
        {
            CurrentPhase = phase;
            if (phase != null)
                foreach (var requirement in phase.Requirements)
                    requirement.RequirementCompletionChangedEvent += OnRequirementCompletionChanged;
        }

        private void OnRequirementCompletionChanged(FestivalPhaseTransitionRequirement requirement)
        {
            Update();
        }

        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            storage.Set(FestivalBaseKey, Props.BaseKey);
            storage.Set(WalletKey, Wallet);
            storage.SetOrRemove(CurrentPhaseKey, CurrentPhase);
            return storage;
        }
    }
}

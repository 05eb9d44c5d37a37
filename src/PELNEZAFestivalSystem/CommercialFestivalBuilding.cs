using System;
using System.Collections.Generic;
using LanvoRix;
using PELNEZA;
using PELNEZA.Translation;
using PELNEZAEnums;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// A commercial building: it employs people and makes a profit each cycle; during a festival it
    /// can be converted to make festival currency instead.
    /// </summary>
    public class CommercialFestivalBuilding : PELNEZABuilding
    {
        public int maxEmployeesBaseValue = 5;
        public int employeesPerLevel = 2;
        public Currencies baseProfitCurrencies = new Currencies("Cash", 50) + new Currencies("XP", 2);
        public float profitTime = 60;

        private GridTileIcon _conversionIcon;
        private FestivalCommercialConversion _conversionIconActivity;

        public override IList<BuildingProperty> ShownProperties
        {
            get
            {
                if (IsFestivalProducer)
                    return new[] { BuildingProperty.FestivalProfit, BuildingProperty.FestivalBoostableTimeUntilProfit };
                return new[] { BuildingProperty.Employees, BuildingProperty.Profit, BuildingProperty.ProfitXp, BuildingProperty.TimeUntilProfit };
            }
        }

        /// <summary>
        /// The running festival's conversion of this kind of building; null without one.
        /// </summary>
        public FestivalCommercialConversion FestivalConversion
        {
            get
            {
                return IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.IsAvailable
                    ? IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.Instance.GetFirstActivity<FestivalCommercialConversion>(x => x.Props.BuildingName == CachedName)
                    : null;
            }
        }

        /// <summary>
        /// Whether the building makes festival currency instead of its profit.
        /// </summary>
        public bool IsFestivalProducer { get { return GetProfitBehaviour<FestivalProfitBehaviour>() != null; } }

        public bool CanConvertToFestivalBuilding
        {
            get
            {
                var conversion = FestivalConversion;
                return conversion != null && !conversion.MaxConversionsReached && !IsFestivalProducer && State == BuildingState.Normal && Activated;
            }
        }

        /// <summary>
        /// Whether the wallet holds the conversion's cost; if not, missingCurrency is what it lacks.
        /// </summary>
        public bool CanSpendToConvertToFestivalBuilding(out FestivalCurrency missingCurrency)
        {
            missingCurrency = null;
            var cost = FestivalConversion.Props.ConversionCost;
            var held = IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival.Wallet.GetValue(cost.FestivalCurrencyType);
            if (held >= cost.Amount)
                return true;
            missingCurrency = new FestivalCurrency(cost.FestivalCurrencyType, cost.Amount - held);
            return false;
        }

        /// <summary>
        /// Pays the conversion from the wallet and turns the building into a festival producer.
        /// </summary>
        public bool ConvertToFestivalBuilding()
        {
            var conversion = FestivalConversion;
            if (!CanConvertToFestivalBuilding || !IXBERO.Core.SingletonMonobehaviour<FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival.Wallet
                    .Spend(new FestivalCurrencies() + conversion.Props.ConversionCost, this))
                return false;
            conversion.IncreaseConversionCount();
            RemoveConversionIcon();
            GetComponent<CommercialProfitBehaviour>().enabled = false;
            GetComponent<FestivalProfitBehaviour>().enabled = true;
            Analytics.LogEvent("festival_building_converted");
            Serialize();
            return true;
        }

        public int MaxEmployeesBaseValue { get { return maxEmployeesBaseValue; } }

        public int MaxEmployees
        {
            get { return Activated ? AtCurrentLevel(maxEmployeesBaseValue, employeesPerLevel) : 0; }
        }

        /// <summary>
        /// The jobs are filled once the building is built.
        /// </summary>
        public int Employees { get { return IsConstructed ? MaxEmployees : 0; } }

        /// <summary>
        /// The jobs that reaching the level adds.
        /// </summary>
        public long CalcUpgradeJobs(int level)
        {
            return AddedAtLevel(level, employeesPerLevel);
        }

        public float ProfitTime { get { return IsFestivalProducer ? FestivalConversion.Props.ProductionTimeSeconds : profitTime; } }

        public ILocalizedString ProfitTimeLeftString
        {
            get
            {
                var timeLeft = IsFestivalProducer ? GetProfitBehaviour<FestivalProfitBehaviour>().ProductionTimeLeft : GetProfitBehaviour<CommercialProfitBehaviour>().ProfitTimeLeft;
                return Localization.TimeSpan(TimeSpan.FromSeconds(Math.Ceiling(timeLeft)), true);
            }
        }

        /// <summary>
        /// The profit behaviour of that kind, while it is the one in use.
        /// </summary>
        public T GetProfitBehaviour<T>() where T : ProfitBehaviour
        {
            var behaviour = GetComponent<T>();
            return behaviour != null && behaviour.enabled ? behaviour : null;
        }

        protected override void Awake()
        {
            base.Awake();
            if (GetComponent<CommercialProfitBehaviour>() == null)
                gameObject.AddComponent<CommercialProfitBehaviour>();
            if (GetComponent<FestivalProfitBehaviour>() == null)
                gameObject.AddComponent<FestivalProfitBehaviour>().enabled = false;
        }

        /// <summary>
        /// During a festival that converts this kind of building, one building at a time offers
        /// the conversion with its icon; a producer whose festival is over makes its profit again.
        /// </summary>
        private void Update()
        {
            var conversion = FestivalConversion;
            if (IsFestivalProducer && conversion == null)
            {
                GetComponent<FestivalProfitBehaviour>().Revert();
                GetComponent<CommercialProfitBehaviour>().enabled = true;
                GetComponent<CommercialProfitBehaviour>().StartCycle();
                Serialize();
            }

            if (_conversionIcon != null && (conversion != _conversionIconActivity || !CanConvertToFestivalBuilding))
                RemoveConversionIcon();
            // A placement preview takes no part: it would keep the festival's one offer when it goes.
            if (_conversionIcon == null && tile.status == GridTile.Status.Created && CanConvertToFestivalBuilding && conversion.PushConversionIcon())
            {
                _conversionIconActivity = conversion;
                _conversionIcon = GetComponentInChildren<GridTileIconManager>().SetIcon<GridTileIcon>(GridTileIconType.FestivalCommercialConversion);
                Clickable.Instance(_conversionIcon).OnClickEvent += target => OnConversionIconClicked();
            }
        }

        /// <summary>
        /// The first time, the festival's character tells of the conversion before it is offered.
        /// </summary>
        private void OnConversionIconClicked()
        {
            var conversion = FestivalConversion;
            if (conversion == null)
                return;
            var offer = new FestivalCommercialConversionPopupRequest(this, conversion.Props);
            if (conversion.IntroMessageShown)
            {
                PopupManager.Instance.RequestPopup(offer);
                return;
            }

            PopupManager.Instance.RequestPopup(new FestivalCharacterMessagePopupRequest(conversion.Props.Character, conversion.Props.IntroMessage.FormattedMessage, () =>
            {
                conversion.MarkIntroMessageAsShown();
                PopupManager.Instance.RequestPopup(offer);
            }));
        }

        /// <summary>
        /// A shop that goes (demolished, or its island no longer shown) gives the offer back; its
        /// icon goes with it, maybe before it.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if ((object)_conversionIcon != null)
                _conversionIconActivity.PopConversionIcon();
        }

        private void RemoveConversionIcon()
        {
            if (_conversionIcon == null)
                return;
            GetComponentInChildren<GridTileIconManager>().RemoveIcon(GridTileIconType.FestivalCommercialConversion);
            _conversionIcon = null;
            _conversionIconActivity.PopConversionIcon();
        }

        protected override void OnConstructionCompleted()
        {
            base.OnConstructionCompleted();
            GetComponent<CommercialProfitBehaviour>().StartCycle();
        }
    }
}

using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using PELNEZAEnums;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival production of a converted commercial building. A tap on its icon starts a
    /// production of the conversion's time; when it is done, tapping the profit icon collects it
    /// unit by unit, and the last unit puts the wallet currency into the wallet; what a full wallet
    /// can't take is collected again once there is room. A watched video makes the production
    /// faster.
    /// </summary>
    public class FestivalProfitBehaviour : ProfitBehaviour
    {
        private const string ConvertedKey = "festivalConverted";
        private const string ProductionEndKey = "festivalProductionEnd";
        private const string ProductionMultiplierKey = "festivalProductionMultiplier";
        private const string WalletLeftOverKey = "festivalWalletLeftOver";

        private double _productionEnd = -1;
        private long _walletLeftOver;
        private FestivalProducingGridTileIcon _producingIcon;
        private FestivalProfitGridTileIcon _profitIcon;

        /// <summary>
        /// How much faster the building produces; a watched video sets the festival's boost.
        /// </summary>
        public float ProductionMultiplier { get; private set; } = 1f;

        private CommercialFestivalBuilding Building { get { return GetComponent<CommercialFestivalBuilding>(); } }

        private GridTileIconManager Icons { get { return GetComponentInChildren<GridTileIconManager>(); } }

        public bool IsProducing { get { return _productionEnd >= 0 && Timing.GameTime < _productionEnd; } }

        public bool ProfitReady { get { return _productionEnd >= 0 && Timing.GameTime >= _productionEnd; } }

        /// <summary>
        /// Seconds until the production is done; a whole production's time while none runs.
        /// </summary>
        public double ProductionTimeLeft
        {
            get { return _productionEnd >= 0 ? Math.Max(0, _productionEnd - Timing.GameTime) : Building.FestivalConversion.Props.ProductionTimeSeconds / ProductionMultiplier; }
        }

        /// <summary>
        /// Shows a video of the festival's conversion of this building; watched to the end, it
        /// boosts the production.
        /// </summary>
        public bool ShowVideoToBoostProduction()
        {
            var building = GetComponent<CommercialFestivalBuilding>();
            var conversion = SingletonMonobehaviour<FestivalSystemManager>.Instance.GetFirstActivity<FestivalCommercialConversion>(x => x.Props.BuildingName == building.CachedName);
            return conversion != null && conversion.ShowVideoToBoostProduction((watched, clicked) =>
            {
                if (watched)
                    Boost(conversion.Props.ProductionBoostMultiplier);
            });
        }

        public void StartProduction()
        {
            var conversion = Building.FestivalConversion;
            if (_productionEnd >= 0 || conversion == null)
                return;
            _productionEnd = Timing.GameTime + conversion.Props.ProductionTimeSeconds / ProductionMultiplier;
            RemoveIcons();
            Building.tile.grid.Serialize(Building.tile);
        }

        /// <summary>
        /// The building stops producing for the festival.
        /// </summary>
        public void Revert()
        {
            RemoveIcons();
            _productionEnd = -1;
            _walletLeftOver = 0;
            ProductionMultiplier = 1f;
            enabled = false;
        }

        private void Boost(float multiplier)
        {
            if (IsProducing)
                _productionEnd = Timing.GameTime + (_productionEnd - Timing.GameTime) * ProductionMultiplier / multiplier;
            ProductionMultiplier = multiplier;
            if (_producingIcon != null)
                _producingIcon.UpdateVideoBoostAvailability(false);
            Building.tile.grid.Serialize(Building.tile);
        }

        private void Collect()
        {
            var festival = SingletonMonobehaviour<FestivalSystemManager>.Instance.FestivalDirector.CurrentFestival;
            var conversion = Building.FestivalConversion;
            _profitIcon = null;
            Icons.RemoveIcon(GridTileIconType.FestivalProfit);
            if (conversion == null || festival == null)
                return;
            var leftOver = festival.Wallet.Earn(StillToCollect(conversion.Props.WalletCurrency), this);
            // What a full wallet can't take stays ready here, and the player may pay to make room.
            if (leftOver.Amount > 0 && festival.Wallet.SoftCap.GetValue(leftOver.FestivalCurrencyType) < festival.Wallet.HardCap.GetValue(leftOver.FestivalCurrencyType))
                PopupManager.Instance.RequestPopup(new FestivalIncreaseCapPopupRequest(festival, leftOver.FestivalCurrencyType));
            _walletLeftOver = leftOver.Amount;
            if (_walletLeftOver == 0)
            {
                _productionEnd = -1;
                ProductionMultiplier = 1f;
            }
            Building.tile.grid.Serialize(Building.tile);
        }

        private void Update()
        {
            var conversion = Building.FestivalConversion;
            if (conversion == null || Building.tile.status != GridTile.Status.Created)
                return;
            if (_productionEnd < 0 && _producingIcon == null)
            {
                _producingIcon = Icons.SetIcon<FestivalProducingGridTileIcon>(GridTileIconType.FestivalProducing);
                _producingIcon.Init(conversion.Props.WalletCurrency, StartProduction, conversion.ProductionBoostVideoAvailable && ProductionMultiplier == 1f,
                    conversion.Props.ProductionBoostMultiplier, () => ShowVideoToBoostProduction());
            }
            else if (ProfitReady && _profitIcon == null)
            {
                _profitIcon = Icons.SetIcon<FestivalProfitGridTileIcon>(GridTileIconType.FestivalProfit);
                _profitIcon.Init(StillToCollect(conversion.Props.ProfitCurrency), conversion.Props, this, Collect);
            }
        }

        /// <summary>
        /// A production's whole amount, or what a full wallet left of it: the icon offers that again.
        /// </summary>
        private FestivalCurrency StillToCollect(FestivalCurrency currency)
        {
            return _walletLeftOver > 0 ? new FestivalCurrency(currency.FestivalCurrencyType, _walletLeftOver) : currency;
        }

        private void RemoveIcons()
        {
            if (_producingIcon != null)
                Icons.RemoveIcon(GridTileIconType.FestivalProducing);
            if (_profitIcon != null)
                Icons.RemoveIcon(GridTileIconType.FestivalProfit);
            _producingIcon = null;
            _profitIcon = null;
        }

        private void OnSerialize(Dictionary<string, object> values)
        {
            values[ConvertedKey] = enabled;
            values[ProductionEndKey] = _productionEnd;
            values[ProductionMultiplierKey] = (double)ProductionMultiplier;
            values[WalletLeftOverKey] = _walletLeftOver;
        }

        private void OnDeserialize(Dictionary<string, object> values)
        {
            enabled = Convert.ToBoolean(values.Get(ConvertedKey, (object)false));
            GetComponent<CommercialProfitBehaviour>().enabled = !enabled;
            _productionEnd = Convert.ToDouble(values.Get(ProductionEndKey, (object)-1d));
            ProductionMultiplier = (float)Convert.ToDouble(values.Get(ProductionMultiplierKey, (object)1d));
            _walletLeftOver = Convert.ToInt64(values.Get(WalletLeftOverKey, (object)0L));
        }
    }
}

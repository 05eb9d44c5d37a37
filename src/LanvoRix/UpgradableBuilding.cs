using System;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Scheduling;
using PELNEZA.Translation;

namespace LanvoRix
{
    /// <summary>
    /// A building that goes up in levels, each upgrade paid and built on the game clock. An
    /// activatable building starts at level 0 and its activation is its first upgrade.
    /// </summary>
    public class UpgradableBuilding : Building
    {
        private const string LevelKey = "level";
        private const string UpgradeEndKey = "upgradeEnd";

        public bool activatable;
        public int maximumLevel = 5;
        public Currencies upgradeCost = new Currencies("Cash", 100);
        public double upgradeTime = 60;

        private int _level = -1;
        private double _upgradeEnd = -1;

        /// <summary>
        /// Whether the buildings hide the icons of their levels, as the player chose on the main screen.
        /// </summary>
        public static bool LevelIconsHidden { get; private set; } = true;

        public static void SetLevelIconsHidden(bool hidden, IsometricGrid grid)
        {
            LevelIconsHidden = hidden;
            foreach (var building in grid.GetComponentsInChildren<UpgradableBuilding>())
                building.UpdateLevelIcon();
        }

        public int CurrentLevel
        {
            get { return _level < 0 ? (activatable ? 0 : 1) : _level; }
        }

        public bool Activated { get { return !activatable || CurrentLevel > 0; } }

        /// <summary>
        /// What reaching the level adds to a value that grows by perLevel from level 2 up to the top level.
        /// </summary>
        protected int AddedAtLevel(int level, int perLevel)
        {
            return level > 1 && level <= maximumLevel ? perLevel : 0;
        }

        /// <summary>
        /// Such a value at the building's level: the base value and what each level reached has added.
        /// </summary>
        protected int AtCurrentLevel(int baseValue, int perLevel)
        {
            int value = baseValue;
            for (int level = 2; level <= CurrentLevel; level++)
                value += AddedAtLevel(level, perLevel);
            return value;
        }
        public bool IsUpgrading { get { return _upgradeEnd >= 0; } }
        public double UpgradeTimeLeft { get { return IsUpgrading ? Math.Max(0, _upgradeEnd - Timing.GameTime) : 0; } }
        public Currencies UpgradeCost { get { return upgradeCost; } }
        public double UpgradeTime { get { return upgradeTime; } }
        public Currencies UpgradeImmediatelyCost { get { return new Currencies("Gold", SpeedupCost(upgradeTime)); } }

        public override decimal SpeedupCostGold
        {
            get { return IsUpgrading ? SpeedupCost(UpgradeTimeLeft) : base.SpeedupCostGold; }
        }

        public bool CanUpgrade
        {
            get { return Localization.IsNullOrEmpty(ReasonWhyCantUpgrade()); }
        }

        public ILocalizedString ReasonWhyCantUpgrade()
        {
            if (CurrentLevel >= maximumLevel)
                return Localization.Key("building_max_level");
            if (State != BuildingState.Normal || IsUpgrading)
                return Localization.Key("building_busy");
            if (PELNEZABuilderManager.Instance.CurrentBuildCount >= PELNEZABuilderManager.Instance.MaxBuildCount)
                return Localization.Key("no_free_crane");
            return Localization.EmptyLocalizedString;
        }

        /// <summary>
        /// Pays the upgrade cost and starts the upgrade; false when it can't be paid.
        /// </summary>
        public bool StartUpgrade()
        {
            if (!CanUpgrade || !PELNEZAGameState.Instance.SpendCurrencies(upgradeCost, null))
                return false;
            _upgradeEnd = Timing.GameTime + upgradeTime;
            RunAt(_upgradeEnd, FinishUpgrade);
            Serialize();
            return true;
        }

        /// <summary>
        /// Pays the gold for the upgrade's time instead of its cost and goes up a level at once.
        /// </summary>
        public bool UpgradeImmediately()
        {
            if (!CanUpgrade || !PELNEZAGameState.Instance.SpendCurrencies(UpgradeImmediatelyCost, null))
                return false;
            _upgradeEnd = Timing.GameTime;
            FinishUpgrade();
            return true;
        }

        public void FinishUpgrade()
        {
            if (!IsUpgrading)
                return;
            _upgradeEnd = -1;
            _level = CurrentLevel + 1;
            StopRoutine();
            OnUpgradeCompleted();
            Serialize();
        }

        protected virtual void OnUpgradeCompleted()
        {
            UpdateLevelIcon();
        }

        protected override void OnConstructionCompleted()
        {
            base.OnConstructionCompleted();
            UpdateLevelIcon();
        }

        private void UpdateLevelIcon()
        {
            var icons = GetComponentInChildren<GridTileIconManager>();
            if (icons == null || tile.status != GridTile.Status.Created)
                return;
            if (LevelIconsHidden || State != BuildingState.Normal)
                icons.RemoveIcon(PELNEZAEnums.GridTileIconType.Level);
            else
                icons.SetIcon<GridTileIcon>(PELNEZAEnums.GridTileIconType.Level);
        }

        protected override void OnSerialize(Dictionary<string, object> values)
        {
            base.OnSerialize(values);
            values[LevelKey] = (long)CurrentLevel;
            values[UpgradeEndKey] = _upgradeEnd;
        }

        protected override void OnDeserialize(Dictionary<string, object> values)
        {
            base.OnDeserialize(values);
            _level = values.GetInt(LevelKey, -1);
            _upgradeEnd = Convert.ToDouble(values.Get(UpgradeEndKey, (object)-1d));
        }

        protected override void OnDeserialized()
        {
            base.OnDeserialized();
            if (IsUpgrading)
                RunAt(_upgradeEnd, FinishUpgrade);
        }
    }
}

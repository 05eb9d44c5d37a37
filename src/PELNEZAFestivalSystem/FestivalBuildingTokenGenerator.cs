/*
 * Accrues a fixed token profit for each production interval of game time, holds the total in
 * ProfitAmount, and shows it in an entrance icon that pays the total into the festival wallet when
 * tapped. StartProfitRoutine fixes the start of the interval, shows the icon and hands
 * ProfitRoutine to the Scheduler under the owner object. The routine wakes at each interval end,
 * credits one Profit for every whole interval that has passed, plings and refreshes the icon.
 * StopProfitRoutine stops the routine and takes the icon down, and demolition uses this pair. A
 * restored generator needs ResolveDependencies before StartProfitRoutine will do anything, and
 * only the interval start and the held amount are saved.
 */
using System.Collections;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using PELNEZA;
using PELNEZAEnums;
using UnityEngine;

namespace PELNEZAFestivalSystem
{
    /// <summary>
    /// The festival park's entrance: it takes Profit every ProductionTimeSeconds of game time,
    /// shows what it holds in its entrance icon and pays it into the wallet when the icon is
    /// tapped. It stands still while the park is being demolished.
    /// </summary>
    public class FestivalBuildingTokenGenerator : ICanSerialize
    {
        /// <summary>
        /// The objects the generator works with, fixed at construction; FestivalActivity supplies
        /// the Props that give the profit and the interval length.
        /// </summary>
        public class Dependencies : IDependencies
        {
            public Dependencies(GameObject owner, GridTileIconManager gridTileIconManager, PlingManager plingManager, FestivalWallet wallet, FestivalTokenGenerator festivalActivity)
            {
                Owner = owner;
                GridTileIconManager = gridTileIconManager;
                PlingManager = plingManager;
                Wallet = wallet;
                FestivalActivity = festivalActivity;
            }

            public GameObject Owner { get; private set; }
            public GridTileIconManager GridTileIconManager { get; private set; }
            public PlingManager PlingManager { get; private set; }
            public FestivalWallet Wallet { get; private set; }
            public FestivalTokenGenerator FestivalActivity { get; private set; }
        }

        public delegate void GeneratorEventHandler();

        /// <summary>
        /// All four events take no arguments; ProfitGeneratedEvent fires once per wake of the
        /// routine, even when several intervals are credited in that wake.
        /// </summary>
        public event GeneratorEventHandler IconClickedEvent;
        public event GeneratorEventHandler ProfitStartedEvent;
        public event GeneratorEventHandler ProfitGeneratedEvent;
        public event GeneratorEventHandler ProfitCollectedEvent;

        /// <summary>
        /// These keys are written by Serialize and read back by the storage constructor.
        /// </summary>
        private const string ProfitStartKey = "ProfitStart";
        private const string ProfitAmountKey = "ProfitAmount";

        private Dependencies _dependencies;
        /// <summary>
        /// Game time at which the current production interval began; -1 means no interval has
        /// begun, so StartProfitRoutine sets it to now and raises ProfitStartedEvent.
        /// </summary>
        private double _profitStart = -1;
        /// <summary>
        /// Non-null from StartProfitRoutine until StopProfitRoutine; it blocks a second start and
        /// is the handle given to StopRoutine.
        /// </summary>
        private IEnumerator _routine;
        /// <summary>
        /// The icon this generator has set, or null while it has none.
        /// </summary>
        private FestivalEntranceGridTileIcon _icon;

        public FestivalBuildingTokenGenerator(Dependencies dependencies)
        {
            ResolveDependencies(dependencies);
        }

        /// <summary>
        /// Builds a generator with no dependencies; StartProfitRoutine returns at once until
        /// ResolveDependencies supplies them.
        /// </summary>
        public FestivalBuildingTokenGenerator(StorageDictionary storage)
        {
            _profitStart = storage.Get(ProfitStartKey, -1d);
            ProfitAmount = storage.Get(ProfitAmountKey, 0L);
        }

        /// <summary>
        /// Null until dependencies are resolved.
        /// </summary>
        public FestivalTokenGenerator FestivalActivity { get { return _dependencies == null ? null : _dependencies.FestivalActivity; } }

        /// <summary>
        /// The tokens the entrance holds, waiting to be collected.
        /// </summary>
        public long ProfitAmount { get; private set; }

        public void ResolveDependencies(Dependencies dependencies)
        {
            _dependencies = dependencies;
        }

        public void StartProfitRoutine()
        {
            // Returning here when a routine exists keeps repeated calls from scheduling a second
            // routine.
            if (_routine != null || _dependencies == null)
                return;
            // A start time restored from the save is kept, so the routine credits the intervals
            // that passed while the game was closed.
            if (_profitStart < 0)
            {
                _profitStart = Timing.GameTime;
                if (ProfitStartedEvent != null)
                    ProfitStartedEvent();
            }
            // A held amount above zero, for example one restored from the save, shows its icon at
            // once rather than after the first interval.
            UpdateIcon();
            SingletonMonobehaviour<Scheduler>.Instance.StartRoutine(_routine = ProfitRoutine(), _dependencies.Owner);
        }

        public void StopProfitRoutine()
        {
            // The Scheduler is asked only while IsAvailable reports it; _routine is cleared either
            // way, so a later start can run.
            if (_routine != null && SingletonMonobehaviour<Scheduler>.IsAvailable)
                SingletonMonobehaviour<Scheduler>.Instance.StopRoutine(_routine);
            _routine = null;
            if (_icon != null)
                _dependencies.GridTileIconManager.RemoveIcon(GridTileIconType.FestivalEntrance);
            _icon = null;
        }

        /// <summary>
        /// The time the demolition takes does not count as production.
        /// </summary>
        public void StartDemolishing()
        {
            StopProfitRoutine();
        }

        public void StopDemolishing()
        {
            // The interval restarts at the end of demolition, so the demolition time yields
            // nothing. For example, with a 60 s interval begun at 90 and demolition from 100 to
            // 400, the next profit comes at 460 rather than 150.
            _profitStart = Timing.GameTime;
            StartProfitRoutine();
        }

        public void Collect()
        {
            // With nothing held there is nothing to pay and no event.
            if (ProfitAmount <= 0)
                return;
            // Whatever amount Earn hands back stays held and keeps the icon up. For example,
            // holding 50 with 20 handed back leaves ProfitAmount at 20.
            var leftOver = _dependencies.Wallet.Earn(new FestivalCurrency(FestivalActivity.Props.Profit.FestivalCurrencyType, ProfitAmount), this);
            ProfitAmount = leftOver.Amount;
            UpdateIcon();
            if (ProfitCollectedEvent != null)
                ProfitCollectedEvent();
        }

        private IEnumerator ProfitRoutine()
        {
            // The interval length is read once, when the routine begins.
            var seconds = FestivalActivity.Props.ProductionTimeSeconds;
            while (true)
            {
                // Yields the game time at which the current interval ends.
                yield return _profitStart + seconds;
                // Production missed while the game was closed is made up at once.
                while (_profitStart + seconds <= Timing.GameTime)
                {
                    // Worked example: with a 60 s interval, a start of 0 and game time 250, the
                    // loop runs for 60, 120, 180 and 240. That credits four Profits and leaves the
                    // start at 240, so the next wait ends at 300.
                    _profitStart += seconds;
                    ProfitAmount += FestivalActivity.Props.Profit.Amount;
                }
                // The pling shows a single Profit amount, even when several intervals were
                // credited.
                if (_dependencies.PlingManager != null)
                    _dependencies.PlingManager.Pling(FestivalActivity.Props.Profit.Amount);
                UpdateIcon();
                if (ProfitGeneratedEvent != null)
                    ProfitGeneratedEvent();
            }
        }

        private void UpdateIcon()
        {
            var iconManager = _dependencies.GridTileIconManager;
            // Nothing held removes the icon, the first positive amount creates it, and any later
            // amount only updates its label.
            if (ProfitAmount <= 0)
            {
                if (_icon != null)
                    iconManager.RemoveIcon(GridTileIconType.FestivalEntrance);
                _icon = null;
            }
            else if (_icon == null)
            {
                _icon = iconManager.SetIcon<FestivalEntranceGridTileIcon>(GridTileIconType.FestivalEntrance);
                // The icon gets the held amount, this generator, and OnIconClicked as its tap
                // handler.
                _icon.Init(new FestivalCurrency(FestivalActivity.Props.Profit.FestivalCurrencyType, ProfitAmount), this, OnIconClicked);
            }
            else
                _icon.UpdateProfitLabel(ProfitAmount);
        }

        private void OnIconClicked()
        {
            // Collect runs first, so IconClickedEvent listeners see the amount after payment.
            Collect();
            if (IconClickedEvent != null)
                IconClickedEvent();
        }

        /// <summary>
        /// Dependencies and the icon are not saved; they are rebuilt through ResolveDependencies
        /// and StartProfitRoutine.
        /// </summary>
        public StorageDictionary Serialize()
        {
            var storage = new StorageDictionary();
            storage.Set(ProfitStartKey, _profitStart);
            storage.Set(ProfitAmountKey, ProfitAmount);
            return storage;
        }
    }
}

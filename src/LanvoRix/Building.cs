/*
 * Drives a grid building through construction and demolition timers on Timing's game clock, saving
 * its state with the tile. Construction and demolition each schedule one callback through RunAt,
 * which keeps a single pending Scheduler routine tied to this GameObject. SetInDemolishingState
 * queues the building, StartDemolishing starts the timer, FinishDemolishing reports to listeners
 * and to the destroyer, and CancelDemolishing resumes any interrupted construction. On load,
 * OnDeserialize restores the fields and OnDeserialized reschedules timers or requeues the
 * building.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IXBERO.Core;
using IXBERO.Scheduling;
using PELNEZA.Translation;
using PELNEZAEnums;
using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// Saved as a long; a save without a state reads back as 0, which is Normal.
    /// </summary>
    public enum BuildingState
    {
        Normal,
        Constructing,
        WaitingForDemolishing,
        Demolishing
    }

    /// <summary>
    /// A building on the grid. Its construction and its demolition run on Timing's game clock; the
    /// island's Destroyer demolishes buildings one after another. Saved with its tile.
    /// </summary>
    [RequireComponent(typeof(GridTile), typeof(Serializing))]
    public class Building : MonoBehaviour
    {
        private const string StateKey = "state";
        private const string ConstructionEndKey = "constructionEnd";
        private const string DemolishEndKey = "demolishEnd";
        private const string SpotKey = "spotInDestroyQueue";
        private const string ConstructionLeftKey = "constructionLeft";

        public string stringReference;
        /// <summary>
        /// Durations in game seconds, added to a start time to give an end time.
        /// </summary>
        public double constructionTime = 60;
        public double demolishTime = 30;
        public float infoRefreshRate = 1f;

        private double _constructionEnd;
        private double _demolishEnd;
        /// <summary>
        /// Construction seconds that remained when demolition was requested, kept so a cancel can
        /// resume construction.
        /// </summary>
        private double _constructionLeft;
        /// <summary>
        /// The one pending Scheduler routine, or null when nothing waits.
        /// </summary>
        private IEnumerator _routine;

        public delegate void DestroyedEventHandler(Building building, double destroyedAtTime);
        public event DestroyedEventHandler DestroyedEvent;

        public GridTile tile { get { return GetComponent<GridTile>(); } }
        public BuildingState State { get; private set; }
        public int SpotInDestroyQueue { get; private set; }
        /// <summary>
        /// A building queued for demolition in the middle of construction keeps _constructionLeft
        /// above zero, so it still counts as unbuilt.
        /// </summary>
        public bool IsConstructed { get { return State != BuildingState.Constructing && _constructionLeft == 0; } }
        /// <summary>
        /// Strips the suffix Unity adds to instantiated copies.
        /// </summary>
        public string CachedName { get { return name.Replace("(Clone)", ""); } }
        public ILocalizedString LocalName { get { return Localization.Key(stringReference); } }
        public float InfoRefreshRate { get { return infoRefreshRate; } }
        public virtual IList<BuildingProperty> ShownProperties { get { return new List<BuildingProperty>(); } }
        public virtual Sprite PopupIconSprite { get { return tile.spriteRenderer != null ? tile.spriteRenderer.sprite : null; } }

        public double ConstructionTimeLeft
        {
            // Clamped at 0 once the end has passed but the callback has not run yet.
            get { return State == BuildingState.Constructing ? Math.Max(0, _constructionEnd - Timing.GameTime) : 0; }
        }

        /// <summary>
        /// A building waiting in the queue still has all its demolish time ahead.
        /// </summary>
        public double DemolishTimeLeft
        {
            get
            {
                if (State == BuildingState.WaitingForDemolishing)
                    return demolishTime;
                return State == BuildingState.Demolishing ? Math.Max(0, _demolishEnd - Timing.GameTime) : 0;
            }
        }

        /// <summary>
        /// One gold for every minute of work left that has begun.
        /// </summary>
        public virtual decimal SpeedupCostGold
        {
            // Outside construction this reads the demolish time left, which is 0 in the Normal
            // state.
            get { return SpeedupCost(State == BuildingState.Constructing ? ConstructionTimeLeft : DemolishTimeLeft); }
        }

        public static decimal SpeedupCost(double seconds)
        {
            // Each minute that has begun costs one: 61 seconds give 2, 60 give 1 and 0 give 0.
            return (decimal)Math.Ceiling(seconds / 60);
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDestroy()
        {
            // Cancels any pending timer when the object goes away.
            StopRoutine();
        }

        // --------------------------------------------------
        // Construction
        public void StartConstruction(double startTime)
        {
            State = BuildingState.Constructing;
            // A start in the past shortens the wait; CancelDemolishing relies on this to resume
            // construction.
            _constructionEnd = startTime + constructionTime;
            RunAt(_constructionEnd, FinishConstruction);
            Serialize();
        }

        public void FinishConstruction()
        {
            // Returns at once on a late or repeated call, such as a pending construction wake-up
            // firing after demolition was requested.
            if (State != BuildingState.Constructing)
                return;
            // Stops the timer, so an early finish does not run again when the timer fires.
            StopRoutine();
            State = BuildingState.Normal;
            OnConstructionCompleted();
            Serialize();
        }

        protected virtual void OnConstructionCompleted()
        {
        }

        // --------------------------------------------------
        // Demolition, driven by the island's Destroyer
        public void SetInDemolishingState(int spotInDestroyQueue)
        {
            // Read before the state changes, because ConstructionTimeLeft is 0 outside
            // Constructing.
            _constructionLeft = ConstructionTimeLeft;
            State = BuildingState.WaitingForDemolishing;
            SpotInDestroyQueue = spotInDestroyQueue;
            OnDemolishStarted();
            Serialize();
        }

        public void StartDemolishing(double startTime)
        {
            State = BuildingState.Demolishing;
            _demolishEnd = startTime + demolishTime;
            RunAt(_demolishEnd, FinishDemolishing);
            Serialize();
        }

        /// <summary>
        /// Ends the demolition at once: the Destroyer hears it, then the tile goes.
        /// </summary>
        public void FinishDemolishing()
        {
            StopRoutine();
            // A late call reports the scheduled end and an early call the current time: with an
            // end of 500, a call at 520 reports 500 and a call at 480 reports 480.
            double end = State == BuildingState.Demolishing ? Math.Min(_demolishEnd, Timing.GameTime) : Timing.GameTime;
            if (DestroyedEvent != null)
                DestroyedEvent(this, end);
            // The destroyer removes the tile only after listeners have heard of the destruction.
            IsometricIsland.GetParent(this).destroyer.DestroyTile(tile);
        }

        /// <summary>
        /// Keeps the building after all; the Destroyer has taken it out of its queue. One that was
        /// under construction goes on with the time it had left.
        /// </summary>
        public void CancelDemolishing()
        {
            StopRoutine();
            State = BuildingState.Normal;
            // The start is moved back so that the end lands after the time left: with
            // constructionTime 60 and 20 seconds left at game time 1000, the start is 960 and the
            // end 1020.
            if (_constructionLeft > 0)
                StartConstruction(Timing.GameTime + _constructionLeft - constructionTime);
            // Cleared after the restart, so IsConstructed turns true only when construction really
            // ends.
            _constructionLeft = 0;
            OnDemolishCancelled();
            Serialize();
        }

        protected virtual void OnDemolishStarted()
        {
        }

        protected virtual void OnDemolishCancelled()
        {
        }

        // --------------------------------------------------
        // Game clock
        protected void RunAt(double time, Action action)
        {
            // Only one wait exists at a time; a new one replaces the old.
            StopRoutine();
            _routine = WaitUntil(time, action);
            Scheduler.Instance.StartRoutine(_routine, gameObject);
        }

        private IEnumerator WaitUntil(double time, Action action)
        {
            // The Scheduler reads a numeric yield as an absolute wake time.
            yield return time;
            // Cleared before the action runs, so an action that calls StopRoutine or RunAt does
            // not touch this finished routine.
            _routine = null;
            action();
        }

        protected void StopRoutine()
        {
            // The scheduler may already be gone during teardown.
            if (_routine != null && Scheduler.IsAvailable)
                Scheduler.Instance.StopRoutine(_routine);
            _routine = null;
        }

        // --------------------------------------------------
        // Saving, through the tile's place on the grid
        protected void Serialize()
        {
            // Only tiles fully created on a grid are written; changes made before that are not
            // saved by this call.
            if (tile.status == GridTile.Status.Created && tile.grid != null)
                tile.grid.Serialize(tile);
        }

        protected virtual void OnSerialize(Dictionary<string, object> values)
        {
            // The enum and the int go in as longs, and the doubles as they are.
            values[StateKey] = (long)State;
            values[ConstructionEndKey] = _constructionEnd;
            values[DemolishEndKey] = _demolishEnd;
            values[SpotKey] = (long)SpotInDestroyQueue;
            values[ConstructionLeftKey] = _constructionLeft;
        }

        protected virtual void OnDeserialize(Dictionary<string, object> values)
        {
            // Missing keys fall back to 0, so an empty entry loads as Normal with no times.
            State = (BuildingState)values.GetInt(StateKey, 0);
            _constructionEnd = Convert.ToDouble(values.Get(ConstructionEndKey, (object)0d));
            _demolishEnd = Convert.ToDouble(values.Get(DemolishEndKey, (object)0d));
            SpotInDestroyQueue = values.GetInt(SpotKey, 0);
            _constructionLeft = Convert.ToDouble(values.Get(ConstructionLeftKey, (object)0d));
        }

        /// <summary>
        /// Work saved in progress goes on; what ended while the game was closed ends now.
        /// </summary>
        protected virtual void OnDeserialized()
        {
            var destroyer = IsometricIsland.GetParent(this).destroyer;
            switch (State)
            {
                case BuildingState.Constructing:
                    // An end that has already passed finishes at once: StartRoutine steps the
                    // routine immediately, and the wake time is already reached.
                    RunAt(_constructionEnd, FinishConstruction);
                    break;
                case BuildingState.WaitingForDemolishing:
                    // Put back into the destroyer's queue, passing false.
                    destroyer.EnqueueBuilding(this, false);
                    break;
                case BuildingState.Demolishing:
                    // The destroyer is told this building is its current job before the timer is
                    // rescheduled.
                    destroyer.SetCurrentlyDestroying(this);
                    RunAt(_demolishEnd, FinishDemolishing);
                    break;
            }
        }

        protected virtual void OnGridTileStatusChanged(GridTile.Status oldStatus)
        {
        }

        protected virtual void OnGridTileHiddenChanged()
        {
        }
    }
}

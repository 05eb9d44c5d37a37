/*
 * Runs a one-at-a-time demolition queue for buildings and removes single grid tiles. A building
 * waits in a priority queue ordered by its queue spot until it is dequeued as the current
 * demolition. When that building raises DestroyedEvent, EndCurrentDestroyAction clears it and
 * starts the next one, back-dated to the end time if whole time units have passed. Tile removal
 * raises TileDestroyedEvent, which game stats receive once grid deserialization has subscribed
 * them. Each queue change refreshes the HUD demolish badge.
 */
using System.Collections.Generic;
using System.Linq;
using Engine.Models;
using IXBERO.Core;
using IXBERO.Scheduling;
using LanvoRix;
using UnityEngine;

namespace LanvoRix
{
    [RequireComponent(typeof(Serializing), typeof(Builder))]
    public class Destroyer : MonoBehaviour
    {
        /// <summary>
        /// Null means idle. The building being demolished is never also in _destroyQueue.
        /// </summary>
        private Building _currentlyDestroying;
        /// <summary>
        /// Holds only waiting buildings, ordered by SpotInDestroyQueue through
        /// DestroyBuildingComparer.
        /// </summary>
        private readonly PriorityQueue<Building> _destroyQueue = new PriorityQueue<Building>(new DestroyBuildingComparer());

        // Events
        public delegate void TileDestroyedEventHandler(GridTile tile, GridTile.Status priorStatus);
        public event TileDestroyedEventHandler TileDestroyedEvent;
        
        private void FireTileDestroyedEvent(GridTile tile, GridTile.Status priorStatus)
        {
            // With no subscribers the event is skipped.
            if (TileDestroyedEvent != null) TileDestroyedEvent(tile, priorStatus);
        }
        
        public bool IsDestroying { get { return _currentlyDestroying != null; } }

        private void OnDestroy()
        {
            if (PELNEZAGameStats.IsAvailable)
            {
                // Detaches the handler that OnGridDeserialized attaches.
                TileDestroyedEvent -= PELNEZAGameStats.Instance.OnTileDestroyed;
            }
        }

        #region DestroyGridTile
        public void DestroyTile(GridTile tile)
        {
            if (tile == null)
                return;
            // Preview tiles skip grid removal and only get the status change and the event.
            if (tile.status != GridTile.Status.Preview)
            {
                var gridElement = tile.element;
                if (gridElement != null)
                {
                    var grid = gridElement.Grid;
                    if (grid != null)
                        grid.RemoveAtIndex(gridElement.Index, tile.currentSize, true);
                    else
                        gridElement.Tile = null;
                }
            }
            // The status is captured before being overwritten, so listeners get both the old value
            // and a tile already marked Destroyed.
            var priorStatus = tile.status;
            tile.status = GridTile.Status.Destroyed;
            FireTileDestroyedEvent(tile, priorStatus);
            Destroy(tile.gameObject);
        }
        #endregion
        #region DestroyBuilding
        public void DestroyBuilding(Building building)
        {
            // New buildings go after the last one waiting. For example, if the current building
            // has spot 1 and the queued ones have spots 2 and 3, the new one gets 4. When idle it
            // gets 1.
            var spot = IsDestroying ? GetLastInDestroyQueue().SpotInDestroyQueue + 1 : 1;
            building.SetInDemolishingState(spot);
            EnqueueBuilding(building, true);
        }

        public void EnqueueBuilding(Building building, bool startDestroyingIfPossible)
        {
            _destroyQueue.Enqueue(building);
            // If startDestroyingIfPossible is false, or a demolition is already running, the
            // building only waits and the badge is refreshed.
            if (!IsDestroying && startDestroyingIfPossible)
            {
                DestroyNext(Timing.GameTime);
            }
            else
            {
                UpdateNotification();
            }
        }

        public void CancelDestroyBuilding(Building building)
        {
            // Ending the current demolition also starts the next queued one at the current game
            // time.
            if (_currentlyDestroying == building)
                EndCurrentDestroyAction(building, Timing.GameTime);
            else
                _destroyQueue.Remove(building);

            UpdateNotification();
        }

        public void SetCurrentlyDestroying(Building building)
        {
            // The warning does not stop the replacement. Unlike DestroyNext, this neither dequeues
            // nor calls StartDemolishing.
            if (IsDestroying) Debug.LogWarning("Cant set a new building to be destroyed. The destroyer is already destroying another building");

            _currentlyDestroying = building;
            _currentlyDestroying.DestroyedEvent += EndCurrentDestroyAction;
        }

        public void FinishAll()
        {
            // Finishing the current building starts the next one in the queue, until none is left.
            if (!IsDestroying && _destroyQueue.Count > 0) DestroyNext(Timing.GameTime);
            while (IsDestroying) _currentlyDestroying.FinishDemolishing();
        }

        public double GetTimeTillDestroyed(Building b)
        {
            // A building that is neither current nor queued logs an error and yields 0.
            if (_currentlyDestroying != b && !_destroyQueue.List.Contains(b))
            {
                Debug.LogError("The Building is not in the destroyQueue");
                return 0d;
            }

            if (_currentlyDestroying == b)
                return _currentlyDestroying.DemolishTimeLeft;
            // Sums the current remaining time and the demolishTime of each queued entry up to and
            // including b. For example, with 30 left on the current building and a queue of A (20)
            // then B (50), asking for B gives 30 + 20 + 50 = 100.
            double res = IsDestroying ? _currentlyDestroying.DemolishTimeLeft : 0d;
            for (int i = 0; i < _destroyQueue.Count; i++)
            {
                res += _destroyQueue.List[i].demolishTime;
                if (_destroyQueue.List[i] == b)
                    break;
            }

            return res;

        }

        public List<Building> DemolishList
        {
            get
            {
                // Builds a new list each call, with the current building first and then the queued
                // ones in queue list order.
                List<Building> result = new List<Building>();
                if (_currentlyDestroying != null)
                    result.Add(_currentlyDestroying);
                result.AddRange(_destroyQueue.List);
                return result;
            }
        }

        private Building GetLastInDestroyQueue()
        {
            // Callers use this only while a demolition runs, so an empty queue falls back to the
            // current building.
            return _destroyQueue.Count == 0 ? _currentlyDestroying : _destroyQueue.List[_destroyQueue.Count - 1];
        }

        private void EndCurrentDestroyAction(Building building, double endedAtTime)
        {
            if (_currentlyDestroying != null)
            {
                // Unsubscribes before clearing, so a later DestroyedEvent from this building no
                // longer reaches the destroyer.
                _currentlyDestroying.DestroyedEvent -= EndCurrentDestroyAction;
                _currentlyDestroying = null;
            }

            if (_destroyQueue != null && _destroyQueue.Count > 0)
            {
                // The elapsed time is truncated to whole units. At end time 100 and game time
                // 105.7, FastForward starts the next demolition at 100. With only 0.4 elapsed, it
                // starts now.
                if ((int)(Timing.GameTime - endedAtTime) > 0)
                    FastForward(Timing.GameTime - endedAtTime);
                else
                    DestroyNext(Timing.GameTime);
            }
            else
            {
                UpdateNotification();
            }
        }

        private void DestroyNext(double startTime)
        {
            if (IsDestroying || _destroyQueue.Count == 0)
            {
                Debug.LogWarning("Cant destroy next building. " + (IsDestroying ? "The destroyer hasnt finished destroying yet" : "Queue is empty!"));
                return;
            }

            _currentlyDestroying = _destroyQueue.Dequeue();
            _currentlyDestroying.StartDemolishing(startTime);
            _currentlyDestroying.DestroyedEvent += EndCurrentDestroyAction;
            UpdateNotification();
        }

        private void FastForward(double time)
        {
            if (IsDestroying || _destroyQueue.Count == 0)
            {
                Debug.LogWarning("Cant fastforward since " + (IsDestroying ? "there is a destroyment in progress!!" : "the destroyqueue is empty"));
                return;
            }
            // Subtracting the elapsed time from the game time gives back the ended-at time as the
            // start.
            DestroyNext(Timing.GameTime - time);
        }

        private void UpdateNotification()
        {
            // The HUD is looked up on every call, and if none is found nothing is updated.
            var hud = FindObjectOfType<HUDView>();
            if (hud != null)
                hud.UpdateBuildDemolishBadge();
        }

        private void OnGridDeserialized()
        {
            // The buildings of the island shown before went with their tiles; their demolitions stay
            // saved with them.
            foreach (var gone in _destroyQueue.List.Where(b => b == null).ToList())
                _destroyQueue.Remove(gone);
            UpdateNotification();
            // This subscription is added on grid deserialization, once for every island shown, and
            // removed in OnDestroy.
            TileDestroyedEvent -= PELNEZAGameStats.Instance.OnTileDestroyed;
            // Removing first keeps the handler attached only once across repeated
            // deserializations.
            TileDestroyedEvent += PELNEZAGameStats.Instance.OnTileDestroyed;
        }
        #endregion

        private class DestroyBuildingComparer : IComparer<Building>
        {
            public int Compare(Building x, Building y)
            {
                // Orders buildings by SpotInDestroyQueue ascending.
                return x.SpotInDestroyQueue.CompareTo(y.SpotInDestroyQueue);
            }
        }
    }
}

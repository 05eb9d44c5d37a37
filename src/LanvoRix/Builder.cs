using System.Linq;
using IXBERO.Scheduling;
using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// Builds on the island's grid from the prefabs it knows, and hides or shows its tiles.
    /// </summary>
    public class Builder : MonoBehaviour
    {
        public GameObject[] prefabs = new GameObject[0];

        private bool _tilesHidden;

        public bool TilesHidden
        {
            get { return _tilesHidden; }
            set
            {
                _tilesHidden = value;
                foreach (var tile in IsometricIsland.GetParent(this).grid.GetComponentsInChildren<GridTile>())
                    tile.hidden = value;
            }
        }

        public GameObject GetPrefab(string prefabName)
        {
            return prefabs.FirstOrDefault(p => p.name == prefabName);
        }

        /// <summary>
        /// Places a new tile of the prefab with its far corner at the index. A building is bought
        /// for its price and built on the game clock by a free crane, or at once for the price with
        /// gold when instant, or free from the stock of reward buildings. Returns null when it
        /// doesn't fit, no crane is free or it can't be paid.
        /// </summary>
        public GridTile Build(GameObject prefab, GridIndex index, bool mirrored, bool instant)
        {
            var grid = IsometricIsland.GetParent(this).grid;
            var tile = Instantiate(prefab, grid.transform).GetComponent<GridTile>();
            tile.name = prefab.name;
            // Placed from its preview, as the player places it, once its construction has begun.
            tile.status = GridTile.Status.Preview;
            tile.mirrored = mirrored;
            var building = tile.GetComponent<PELNEZABuilding>();
            var builders = PELNEZABuilderManager.Instance;
            // A reward building in the player's stock costs nothing; placing it takes it from the stock.
            bool fromStock = PELNEZARewardBuildingInventory.IsAvailable && PELNEZARewardBuildingInventory.Instance.GetAmountAvailable(prefab.name) > 0;
            bool refused = !grid.CanPlace(tile, index)
                || (building != null && !instant && builders.CurrentBuildCount >= builders.MaxBuildCount)
                || (building != null && !fromStock && !PELNEZAGameState.Instance.SpendCurrencies(instant ? building.GetImmediateConstructionCost() : building.PurchasePrice, null));
            if (refused)
            {
                Destroy(tile.gameObject);
                return null;
            }
            if (building != null)
                building.StartConstruction(Timing.GameTime);
            tile.status = GridTile.Status.Created;
            grid.PlaceAtIndex(tile, index);
            if (building != null && instant)
                building.FinishConstruction();
            PELNEZAGameStats.Instance.OnTileBuilt(tile);
            return tile;
        }

        /// <summary>
        /// Moves a placed tile so its far corner is at the index; false when it doesn't fit there.
        /// </summary>
        public bool Move(GridTile tile, GridIndex index)
        {
            var grid = tile.grid;
            if (!grid.CanPlace(tile, index))
                return false;
            grid.RemoveAtIndex(tile.index, tile.currentSize, true);
            grid.PlaceAtIndex(tile, index);
            return true;
        }
    }
}

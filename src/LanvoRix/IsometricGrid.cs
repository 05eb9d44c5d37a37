using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;
using IXBERO.Storage;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LanvoRix
{
    /// <summary>
    /// The cells of an island and the tiles placed on them. A tile's index is the far corner of its
    /// footprint. The tiles are saved in the game storage: "{key}" maps each tile's key to its prefab,
    /// "{key}_Tile({tile key})" holds what the tile's components save.
    /// </summary>
    public class IsometricGrid : MonoBehaviour, IPointerClickHandler
    {
        public delegate void CellTappedEventHandler(GridElement element);

        /// <summary>
        /// A tap on a cell of the grid, or on a tile that does not handle taps itself.
        /// </summary>
        public event CellTappedEventHandler CellTappedEvent;

        private const string IndexUKey = "u";
        private const string IndexVKey = "v";
        private const string MirroredKey = "mirrored";

        public int sizeU = 20;
        public int sizeV = 20;
        public Vector2 elementSize = new Vector2(64, 32);

        /// <summary>
        /// The surface of each cell (PELNEZAEnums.SurfaceType), u * sizeV + v; grass where missing.
        /// </summary>
        public int[] elementTypes = new int[0];

        private GridElement[,] _elements;
        private string _storageKey;
        private readonly Dictionary<GridTile, string> _tileKeys = new Dictionary<GridTile, string>();

        public GridSize Size { get { return new GridSize(sizeU, sizeV); } }
        public IsometricIsland island { get { return IsometricIsland.GetParent(this); } }
        public GridOverlay Overlay { get { return GetComponentInChildren<GridOverlay>(); } }

        public GridElement this[GridIndex index] { get { return this[index.u, index.v]; } }

        public GridElement this[int u, int v]
        {
            get
            {
                if (_elements == null)
                {
                    _elements = new GridElement[sizeU, sizeV];
                    for (int i = 0; i < sizeU; i++)
                        for (int j = 0; j < sizeV; j++)
                            _elements[i, j] = new GridElement(this, new GridIndex(i, j), i * sizeV + j < elementTypes.Length ? elementTypes[i * sizeV + j] : (int)PELNEZAEnums.SurfaceType.Grass);
                }
                return u >= 0 && v >= 0 && u < sizeU && v < sizeV ? _elements[u, v] : null;
            }
        }

        public bool IsWithinBounds(GridIndex index)
        {
            return index.u >= 0 && index.v >= 0 && index.u < sizeU && index.v < sizeV;
        }

        /// <summary>
        /// The local position of a point, where cell (u, v) has its bottom corner at GridElement.Origin.
        /// </summary>
        public Vector3 GetPositionForGridPoint(GridPoint point)
        {
            return new Vector3((point.u - point.v) * elementSize.x / 2, -(point.u + point.v) * elementSize.y / 2, 0);
        }

        /// <summary>
        /// The cell under a local position: the inverse of GetPositionForGridPoint.
        /// </summary>
        public GridIndex GetGridIndexForPosition(Vector3 position)
        {
            float x = position.x / elementSize.x, y = position.y / elementSize.y;
            return new GridIndex(Mathf.FloorToInt(x - y), Mathf.FloorToInt(-x - y));
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            var element = this[GetGridIndexForPosition(eventData.pointerCurrentRaycast.worldPosition - transform.position)];
            if (element != null && CellTappedEvent != null)
                CellTappedEvent(element);
        }

        /// <summary>
        /// Cells further to the front are nearer to the camera.
        /// </summary>
        public float GetZForGridIndex(GridIndex index)
        {
            return -(index.u + index.v) * .01f;
        }

        /// <summary>
        /// The cells of a footprint whose far corner is at the index, or null if any lies outside.
        /// </summary>
        public List<GridElement> GetFootprint(GridIndex index, GridSize size)
        {
            var elements = new List<GridElement>();
            for (int u = index.u - size.u + 1; u <= index.u; u++)
                for (int v = index.v - size.v + 1; v <= index.v; v++)
                {
                    if (this[u, v] == null)
                        return null;
                    elements.Add(this[u, v]);
                }
            return elements;
        }

        /// <summary>
        /// Whether the tile fits at the index: on unlocked, empty cells of the surface it needs.
        /// </summary>
        public bool CanPlace(GridTile tile, GridIndex index)
        {
            var footprint = GetFootprint(index, tile.currentSize);
            return footprint != null && footprint.All(e => e.Unlocked && (e.Tile == null || e.Tile == tile) && SurfaceFits(tile.requiredGridType, e.Type));
        }

        private static bool SurfaceFits(int required, int surface)
        {
            switch ((PELNEZAEnums.SurfaceType)required)
            {
                case PELNEZAEnums.SurfaceType.AnyTypeOfLand:
                    return surface != (int)PELNEZAEnums.SurfaceType.Water && surface != (int)PELNEZAEnums.SurfaceType.Beach;
                case PELNEZAEnums.SurfaceType.AnyTypeOfLandOrBeach:
                    return surface != (int)PELNEZAEnums.SurfaceType.Water;
                default:
                    return surface == required;
            }
        }

        /// <summary>
        /// Puts the tile on the grid at the index and saves it.
        /// </summary>
        public void PlaceAtIndex(GridTile tile, GridIndex index)
        {
            tile.transform.SetParent(transform, false);
            tile.index = index;
            foreach (var element in GetFootprint(index, tile.currentSize))
                element.Tile = tile;
            tile.UpdateTransform();
            AnnounceTile(tile);
            if (!_tileKeys.ContainsKey(tile))
                _tileKeys[tile] = NextTileKey();
            Serialize(tile);
        }

        /// <summary>
        /// Clears the footprint whose far corner is at the index, and forgets its tile's save.
        /// </summary>
        public void RemoveAtIndex(GridIndex index, GridSize size, bool notify)
        {
            var element = this[index];
            var tile = element != null ? element.Tile : null;
            if (tile != null && notify && island.vehicleManager != null)
            {
                var road = tile.GetComponent<Road>();
                if (road != null)
                    island.vehicleManager.WillDestroyRoadAt(index, road);
                island.vehicleManager.WillDestroyTileAt(index, tile);
            }
            foreach (var e in GetFootprint(index, size) ?? new List<GridElement>())
                e.Tile = null;
            string key;
            if (tile != null && _tileKeys.TryGetValue(tile, out key))
            {
                _tileKeys.Remove(tile);
                if (_storageKey != null)
                {
                    var storage = Storage.Get(StorageLifecycle.Game);
                    storage.GetDictionary(_storageKey).Remove(key);
                    storage.Root.Remove(TileStorageKey(key));
                }
            }
        }

        /// <summary>
        /// Takes every tile off the grid, keeping what is saved of them.
        /// </summary>
        public void Clear()
        {
            _storageKey = null;
            foreach (var tile in _tileKeys.Keys.ToList())
            {
                RemoveAtIndex(tile.index, tile.currentSize, true);
                Destroy(tile.gameObject);
            }
        }

        /// <summary>
        /// Saves the tile's place and state.
        /// </summary>
        public void Serialize(GridTile tile)
        {
            string key;
            if (_storageKey == null || !_tileKeys.TryGetValue(tile, out key))
                return;
            Storage.Get(StorageLifecycle.Game).GetDictionary(_storageKey)[key] = tile.name.Replace("(Clone)", "");
            var serializing = tile.GetComponent<Serializing>() ?? tile.gameObject.AddComponent<Serializing>();
            serializing.key = TileStorageKey(key);
            serializing.Serialize();
            var values = (Dictionary<string, object>)Storage.Get(StorageLifecycle.Game).Root[serializing.key];
            values[IndexUKey] = (long)tile.index.u;
            values[IndexVKey] = (long)tile.index.v;
            values[MirroredKey] = tile.mirrored;
        }

        /// <summary>
        /// Loads the tiles saved under the key from the prefabs of the island's builder, then tells the
        /// island's parts with OnGridDeserialized.
        /// </summary>
        public void Deserialize(string storageKey)
        {
            _storageKey = storageKey;
            var loaded = new List<Serializing>();
            foreach (var pair in Storage.Get(StorageLifecycle.Game).GetDictionary(storageKey).ToList())
            {
                var prefab = island.Builder.GetPrefab((string)pair.Value);
                if (prefab == null)
                {
                    Debug.LogWarning("No prefab for the saved tile " + pair.Value);
                    continue;
                }
                var tile = Instantiate(prefab, transform).GetComponent<GridTile>();
                tile.name = prefab.name;
                _tileKeys[tile] = pair.Key;
                var serializing = tile.GetComponent<Serializing>() ?? tile.gameObject.AddComponent<Serializing>();
                serializing.key = TileStorageKey(pair.Key);
                var values = Storage.Get(StorageLifecycle.Game).GetDictionary(serializing.key);
                tile.index = new GridIndex(values.GetInt(IndexUKey, 0), values.GetInt(IndexVKey, 0));
                tile.mirrored = values.GetBoolean(MirroredKey, false);
                tile.status = GridTile.Status.Created;
                serializing.Deserialize(false);
                foreach (var element in GetFootprint(tile.index, tile.currentSize))
                    element.Tile = tile;
                tile.UpdateTransform();
                AnnounceTile(tile);
                loaded.Add(serializing);
            }
            foreach (var serializing in loaded)
                serializing.SendMessage("OnDeserialized", SendMessageOptions.DontRequireReceiver);
            island.SendMessage("OnGridDeserialized", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Tells the island's traffic of a new tile or road.
        /// </summary>
        private void AnnounceTile(GridTile tile)
        {
            var vehicles = island.vehicleManager;
            if (vehicles == null)
                return;
            var road = tile.GetComponent<Road>();
            if (road != null)
            {
                vehicles.WillBeginBuildingRoads(road.type);
                vehicles.DidBuildRoadAt(tile.index, road);
                vehicles.DidFinishBuildingRoads();
            }
            vehicles.DidBuildTileAt(tile.index, tile);
        }

        private string TileStorageKey(string key)
        {
            return string.Format("{0}_Tile({1})", _storageKey, key);
        }

        private string NextTileKey()
        {
            int next = 0;
            foreach (var key in _tileKeys.Values)
            {
                int number;
                if (int.TryParse(key, out number) && number >= next)
                    next = number + 1;
            }
            return next.ToString();
        }
    }
}

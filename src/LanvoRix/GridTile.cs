using UnityEngine;
using System;

namespace LanvoRix
{
    /// <summary>
    /// Places an object on an isometric grid. Keeps its sorting order, mirroring, visibility,
    /// layer, material and colour in step with its GridTileChild entries.
    /// </summary>
    public class GridTile : MonoBehaviour
    {
        #region Status enumeration

        public enum Status
        {
            None,       // Issue in state machine
            Preview,    // Preview only, will not place Created event
            Moving,     // Player is actively moving the object
            Created,    // Object placed in level and playable
            Destroyed   // Object removed from level
        }

        #endregion Status enumeration

        #region Public delegates

        public delegate void TilesHiddenChangedEventHandler();

        #endregion

        #region Public events

        public event TilesHiddenChangedEventHandler TilesHiddenChangedEvent;

        #endregion

        #region Protected methods

        private void FireTilesHiddenChangedEvent()
        {
            // The event is null when nothing has subscribed.
            if (TilesHiddenChangedEvent != null)
                TilesHiddenChangedEvent();
        }

        #endregion

        #region Editor fields

        public int gridSizeU;                   // Grid size along first axis (must be at least 1).

        public int gridSizeV;                   // Grid size along second axis (must be at least 1).

        public SpriteRenderer spriteRenderer;   // Sprite renderer associated with the grid-element - used to set sorting-order based on sorting-depth
        public int orderOffset;                 // Extra offset in child render layer.
        public bool canMirror = true;           // True if the tile can be mirrored (stamped/changed hands).
        public bool canHide = true;             // True if the tile can be hidden (removed from level).

        public Vector3 offset = Vector3.zero;   // Screen offset for transforms.
        public bool fixedOrder = false;         // True if the element has a fixed sorting order.

        public int requiredGridType = 3; // Equal to IsometricGrid.GridType value or both
        #endregion

        #region Private fields

        /// <summary>
        /// Every sorting, layer, material and colour call is forwarded to each entry, so entries
        /// must be non-null.
        /// </summary>
        [SerializeField]
        private GridTileChild[] _gridTileChildren = new GridTileChild[0];

        private Status _status;                 // Current status of grid tile.
        private GridSize _size;                 // Grid size associated with this game object.
        private bool _mirrored;                 // True if the game object is mirrored (from the actuall size specified). Current size represented by size property.
        private GridIndex _index;               // Current grid index of the element (invalid for preview elements).
        private bool _hidden;                   // True if the game object is hidden (i.e. removed from the level).

        private Renderer _renderer;             // Cached renderer reference, used for efficient hiding.
        private Collider2D _collider2D;         // Cached collider2D reference, used for efficient hiding.

        private string _sortingLayerBeforeOverride;

        #endregion
        
        #region Public properties

        // Current grid tile status.
        public Status status
        {
            get { return _status; }
            set
            {
                if (value != _status)
                {
                    Status prev = _status;
                    _status = value;
                    // Sent only on a real change. Receivers get the previous status.
                    SendMessage("OnGridTileStatusChanged", prev, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // The size of the element.
        public GridSize size { get { return _size; } set { _size = value; } }

        // The size of the element, taking mirroring into account.
        public GridSize currentSize { get { return _mirrored ? new GridSize(_size.v, _size.u) : _size; } }
        
        // True if element is mirrored - which will make 'currentSize' different from 'size'.
        public bool mirrored { get { return _mirrored; } set { _mirrored = value; } }

        // The current index of the element
        public GridIndex index { get { return _index; } set { _index = value; } }

        // Sets or gets whether the element is hidden.
        public bool hidden {
            get { return _hidden; }
            set
            {
                // Tiles with canHide false are forced visible, so setting true acts as false.
                if (!canHide)
                    value = false;
                if (value != _hidden)
                {
                    _hidden = value;

                    if (_renderer != null)
                        _renderer.enabled = !_hidden;
                    if (_collider2D != null)
                        _collider2D.enabled = !_hidden;

                    SendMessage("OnGridTileHiddenChanged", SendMessageOptions.DontRequireReceiver);
                    FireTilesHiddenChangedEvent();
                }
            }
        }

        // The grid point in the middle of this tile.
        public GridPoint middle
        {
            get
            {
                GridSize gridSize = currentSize;
                GridPoint point;
                // The index is treated as the far corner. For index (5,3) and current size 2x1
                // this gives (5, 3.5).
                point.u = index.u + 1 - .5f * gridSize.u;
                point.v = index.v + 1 - .5f * gridSize.v;
                return point;
            }
        }

        // Type of grid this object is located in.
        public IsometricGrid grid
        {
            get
            {
                IsometricGrid grid = null;
                Transform current = transform;
                // Walks up from this object, itself included, to the first IsometricGrid. Returns
                // null if there is none.
                while (current != null && (grid = current.gameObject.GetComponent<IsometricGrid>()) == null)
                    current = current.parent;
                return grid;
            }
        }

        // Grid element this object is associated with - may not exist yet if object is for instance in a dialog.
        public GridElement element
        {
            get
            {
                IsometricGrid grid = this.grid;
                if (grid == null)
                    return null;
                return grid[_index];
            }
        }
        
        // The sorting-order of the object.
        public int SortingOrder
        {
            get
            {
                // 10 seems to be the 'correct' scaling-factor - test with tree and jagged rock.
                int order = (fixedOrder?0:GetSortingOrder(_index, _size)) + orderOffset;

                return order + 1; // The '1' is necessary to ensure that child-game objectd have a lower sorting-order than their parents.
            }
        }

        #endregion

		 #region Public events

        public event Action<GridTile> DidUpdateTransformEvent;

        #endregion

        #region Public methods

        // Calculates sorting-order of a grid-element based on the element's grid-index assuming one grid-unit = 10 sorting-order units.
        // "Smaller index" (index closer to origo) and larger objects get smaller sorting-order and appear to be behind other objects.
        // Sorting-order can only be set on objects with a 'spriteRenderer', so this has no effect on game-objects with adjusted z-position.
        public static int GetSortingOrder(GridIndex index, GridSize size)
        {
            // For index (4,6) and size.u 2 this gives 10 * (4 + 6 - 2) = 80. With orderOffset 0,
            // SortingOrder then returns 81. Uses size, not currentSize, so mirroring does not
            // change the order.
            return 10 * (index.u + index.v - size.u);
        }

        // Update the transform of the element according to its index and size.
        public void UpdateTransform()
        {
            // Needs an IsometricGrid ancestor; without one, grid is null and this throws. The z
            // value is forced to 0, so offset.z never moves the tile.
            Vector3 position = offset + (Vector3)grid[_index].Origin;
			position.z = 0;
            
            // Update sorting-order of all sprites
            UpdateSortingOrder();

            Vector3 scale = Vector3.one;
            // Scale is rebuilt from one on every call, so any other scale on this transform is
            // overwritten. Mirroring only flips x.
            if (_mirrored) scale.x = -scale.x;

            transform.localPosition = position;
            transform.localScale = scale;

            // Raised after position, scale and sorting order are all applied.
            if (DidUpdateTransformEvent != null) DidUpdateTransformEvent(this);
        }
        public void UpdateSortingOrder()
        {
            int sortingOrder = SortingOrder;
            if (spriteRenderer != null) spriteRenderer.sortingOrder = sortingOrder;

            for (int i = 0, c = _gridTileChildren.Length; i < c; i++)
                _gridTileChildren[i].UpdateSortingOrder(sortingOrder);
        }

        // Overrides sorting-layer for everything child to this tile
        public void SetSortingLayerOverride(string layerName)
        {
            if (spriteRenderer != null)
            {
                // Saves the layer only on the first override, so stacked overrides still restore
                // the original layer.
                if (_sortingLayerBeforeOverride == null)
                    _sortingLayerBeforeOverride = spriteRenderer.sortingLayerName;
                spriteRenderer.sortingLayerName = layerName;
            }

            for (int i = 0, c = _gridTileChildren.Length; i < c; i++)
                _gridTileChildren[i].SetSortingLayerOverride(layerName);
        }

        // Reverts sorting layer to whatever the prefab said it should be
        public void ClearSortingLayerOverride()
        {
            if (spriteRenderer != null)
            {
                // Resetting the saved layer lets the next override record the current layer again.
                spriteRenderer.sortingLayerName = _sortingLayerBeforeOverride;
                _sortingLayerBeforeOverride = null;
            }

            for (int i = 0, c = _gridTileChildren.Length; i < c; i++)
                _gridTileChildren[i].ClearSortingLayerOverride();
        }

        // Overrides material for everything child to this tile
        public void SetMaterial(Material material)
        {
            if (spriteRenderer != null)
                spriteRenderer.material = material;

            for (int i = 0, c = _gridTileChildren.Length; i < c; i++)
                _gridTileChildren[i].SetMaterial(material);
        }
        
        // Overrides color for everything child to this tile
        public void SetColor(Color color)
        {
            if (spriteRenderer != null)
                spriteRenderer.color = color;

            for (int i = 0, c = _gridTileChildren.Length; i < c; i++)
                _gridTileChildren[i].SetColor(color);
        }

        #endregion

        #region Private methods

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
            _collider2D = GetComponent<Collider2D>();

            // Sizes are copied from the editor fields only here. Later changes to gridSizeU or
            // gridSizeV do not change size.
            if (gridSizeU <= 0 || gridSizeV <= 0)
                throw new System.ArgumentException("A tile's grid sizes must be larger than 0.", gridSizeU <= 0 ? "gridSizeU" : "gridSizeV");

            _status = Status.None;
            _size.u = gridSizeU;
            _size.v = gridSizeV;
            _mirrored = false;
            // Stays invalid until the tile is placed, as for preview elements.
            _index = GridIndex.invalid;
            _hidden = false;
        }

        #endregion
    }
}

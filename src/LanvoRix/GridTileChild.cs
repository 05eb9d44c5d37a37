/*
 * Applies a parent tile's sorting order, sorting layer, material and color to one extra renderer,
 * shifting the order by its own serialized offset.
 */
using UnityEngine;

namespace LanvoRix
{
    public class GridTileChild : MonoBehaviour
    {
        [SerializeField]
        private Renderer _renderer;
        [SerializeField]
        private int _sortingOrderOffset;

        private string _sortingLayerBeforeOverride;

        public void UpdateSortingOrder(int sortingOrder)
		{
			// A parent order of 41 with an offset of -1 gives 40, which draws this renderer behind
			// the parent sprite.
			_renderer.sortingOrder = sortingOrder + _sortingOrderOffset;
		}
		
		// Overrides sorting-layer for this child
        public void SetSortingLayerOverride(string layerName)
        {
            // Saves the layer only on the first override, so repeated overrides still restore the
            // original layer.
            if (_sortingLayerBeforeOverride == null)
                _sortingLayerBeforeOverride = _renderer.sortingLayerName;
            _renderer.sortingLayerName = layerName;
        }

        // Reverts sorting layer to whatever the prefab said it should be
        public void ClearSortingLayerOverride()
        {
            _renderer.sortingLayerName = _sortingLayerBeforeOverride;
            _sortingLayerBeforeOverride = null;
        }

        // Overrides material
        public void SetMaterial(Material material)
        {
            _renderer.material = material;
        }
        
        // Overrides color
        public void SetColor(Color color)
        {
            _renderer.material.color = color;
        }
    }
}

using System;
using System.Collections.Generic;
using LanvoRix;
using UnityEngine;

/// <summary>
/// The blocks of land the island's grid is made of; the cells of an unlocked block can be built on.
/// </summary>
public class PELNEZAExpansions : MonoBehaviour
{
    [Serializable]
    public class ExpansionBlock
    {
        public GridIndex Origin;
        public GridSize Size;
        public bool Unlocked;

        [NonSerialized]
        public IsometricGrid grid;

        /// <summary>
        /// The cells of the block that lie on the island.
        /// </summary>
        public int AvailableElements
        {
            get
            {
                int count = 0;
                for (int u = Origin.u; u < Origin.u + Size.u; u++)
                    for (int v = Origin.v; v < Origin.v + Size.v; v++)
                        if (grid[u, v] != null && grid[u, v].IsVisible)
                            count++;
                return count;
            }
        }
    }

    [SerializeField] private IsometricGrid _grid;
    [SerializeField] private List<ExpansionBlock> _blocks = new List<ExpansionBlock>();

    public IEnumerable<ExpansionBlock> AllBlocks { get { return _blocks; } }

    private void Awake()
    {
        foreach (var block in _blocks)
        {
            block.grid = _grid;
            for (int u = block.Origin.u; u < block.Origin.u + block.Size.u; u++)
                for (int v = block.Origin.v; v < block.Origin.v + block.Size.v; v++)
                    if (_grid[u, v] != null)
                        _grid[u, v].Unlocked = block.Unlocked;
        }
    }
}

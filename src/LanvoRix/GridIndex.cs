using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// A cell of an isometric grid.
    /// </summary>
    public struct GridIndex
    {
        public static readonly GridIndex invalid = new GridIndex(-1, -1);

        public int u;
        public int v;

        public GridIndex(int u, int v)
        {
            this.u = u;
            this.v = v;
        }

        /// <summary>
        /// The cell that holds the point.
        /// </summary>
        public GridIndex(GridPoint point) : this(Mathf.FloorToInt(point.u), Mathf.FloorToInt(point.v)) { }

        public override string ToString()
        {
            return u + "," + v;
        }
    }
}

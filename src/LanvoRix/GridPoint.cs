using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// A point on an isometric grid, in cells; cell (u, v) spans the points from (u, v) to (u + 1, v + 1).
    /// </summary>
    public struct GridPoint
    {
        public float u;
        public float v;

        public GridPoint(float u, float v)
        {
            this.u = u;
            this.v = v;
        }

        /// <summary>
        /// The corner of the cell where it begins.
        /// </summary>
        public GridPoint(GridIndex index) : this(index.u, index.v) { }

        public GridPoint normalized
        {
            get
            {
                float length = DistanceTo(new GridPoint(0, 0));
                return length > 0 ? times(1 / length) : this;
            }
        }

        public float DistanceTo(GridPoint other)
        {
            return Mathf.Sqrt((u - other.u) * (u - other.u) + (v - other.v) * (v - other.v));
        }

        public GridPoint times(float factor)
        {
            return new GridPoint(u * factor, v * factor);
        }

        public static GridPoint operator +(GridPoint a, GridPoint b)
        {
            return new GridPoint(a.u + b.u, a.v + b.v);
        }

        public static GridPoint operator -(GridPoint a, GridPoint b)
        {
            return new GridPoint(a.u - b.u, a.v - b.v);
        }
    }
}

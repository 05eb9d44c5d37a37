namespace LanvoRix
{
    /// <summary>
    /// A footprint on an isometric grid, in cells along each axis.
    /// </summary>
    public struct GridSize
    {
        public int u;
        public int v;

        public GridSize(int u, int v)
        {
            this.u = u;
            this.v = v;
        }
    }
}

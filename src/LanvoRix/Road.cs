using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// A road tile, joined to the roads on every side. Its type is a PELNEZAEnums.RoadType flag. A
    /// bridge is a road over water.
    /// </summary>
    [RequireComponent(typeof(GridTile))]
    public class Road : MonoBehaviour
    {
        public int type = (int)PELNEZAEnums.RoadType.Road;

        public bool IsBridge { get { return GetComponent<Bridge>() != null; } }

        public bool IsAccessableFrom(Vehicle.Direction direction, int roadType)
        {
            return (type & roadType) != 0;
        }

        public static bool RoadExists(IsometricGrid grid, GridIndex index, int roadType)
        {
            return RoadExists(grid, index, roadType, true);
        }

        public static bool RoadExists(IsometricGrid grid, GridIndex index, int roadType, bool bridges)
        {
            return GetRoadOfTypeAt(grid, index, roadType, bridges) != null;
        }

        /// <summary>
        /// The road of the type on the cell, or null; bridges count only when bridges is true.
        /// </summary>
        public static Road GetRoadOfTypeAt(IsometricGrid grid, GridIndex index, int roadType, bool bridges)
        {
            var element = grid != null ? grid[index] : null;
            if (element == null || element.Tile == null)
                return null;
            var road = element.Tile.GetComponent<Road>();
            if (road == null || (road.type & roadType) == 0 || (road.IsBridge && !bridges))
                return null;
            return road;
        }
    }
}

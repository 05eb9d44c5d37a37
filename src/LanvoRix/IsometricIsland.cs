using UnityEngine;

namespace LanvoRix
{
    /// <summary>
    /// An island in the scene: its grid and the parts that build on it, demolish and drive on it.
    /// </summary>
    public class IsometricIsland : MonoBehaviour
    {
        /// <summary>
        /// The part of the world that is land; grid cells outside it are not shown.
        /// </summary>
        public Bounds islandBounds = new Bounds(Vector3.zero, new Vector3(100000, 100000, 0));

        public static IsometricIsland Current { get; private set; }

        public IsometricGrid grid { get { return GetComponent<IsometricGrid>(); } }
        public Destroyer destroyer { get { return GetComponent<Destroyer>(); } }
        public VehicleManager vehicleManager { get { return GetComponent<VehicleManager>(); } }
        public Builder Builder { get { return GetComponent<Builder>(); } }
        public PELNEZAIslandState islandState { get { return GetComponent<PELNEZAIslandState>(); } }
        public DropChestManager DropChestManager { get { return GetComponent<DropChestManager>(); } }

        /// <summary>
        /// The island that the component is part of.
        /// </summary>
        public static IsometricIsland GetParent(Component component)
        {
            return component.GetComponentInParent<IsometricIsland>();
        }

        protected virtual void OnEnable()
        {
            Current = this;
        }

        protected virtual void OnDestroy()
        {
            if (Current == this)
                Current = null;
        }
    }
}

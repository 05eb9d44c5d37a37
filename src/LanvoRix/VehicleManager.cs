/*
 * Keeps a desired number of vehicles on each road type of an isometric grid, spawning and
 * destroying Vehicle objects to match it. Road types map lazily to RoadStats objects, which count
 * road area and hold VehicleRegistrations, each with prefabs, live instances and a preferred
 * count. Any change to a preferred count, a finished road build or a stuck vehicle only sets a
 * flag. LateUpdate then reconciles at most once per frame: it trims excess instances first, then
 * spawns missing ones on randomly chosen roads that have at least two neighbouring roads of the
 * same type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvoRix
{
	public class VehicleManager : MonoBehaviour
	{
		public class VehicleRegistration
		{
			public VehicleRegistration(RoadStats stats, Vehicle.VehicleType vehicleType, GameObject[] prefabs)
			{
				_stats = stats;
				_prefabs = new List<GameObject>(prefabs);
				_instances = new List<Vehicle>();
				_preferredCount = 0;
				_vehicleType = vehicleType;
			}

			public int RoadType
			{
				get
				{
					return _stats.Type;
				}
			}

			public RoadStats Stats
			{
				get
				{
					return _stats;
				}
			}

			/// <summary>
			/// Returns a new array on every read, so callers cannot change the prefab list through
			/// it, and each read allocates.
			/// </summary>
			public GameObject[] Prefabs
			{
				get
				{
					return _prefabs.ToArray();
				}
			}

			public List<Vehicle> Instances
			{
				get
				{
					return _instances;
				}
			}

			public int PreferredCount
			{
				get
				{
					return _preferredCount;
				}
				// The check uses the raw value before clamping, so setting -3 when the count is
				// already 0 still stores 0 and requests a refresh.
				set
				{
					if (value != _preferredCount)
					{
						_preferredCount = Math.Max(0, value);
						_stats.Owner.SetNeedsRefresh();
					}
				}
			}

			public Vehicle.VehicleType VehicleType
			{
				get
				{
					return _vehicleType;
				}
			}

			public void AddPrefab(GameObject prefab)
			{
				_prefabs.Add(prefab);
			}

			protected RoadStats _stats;
			protected List<GameObject> _prefabs;
			protected List<Vehicle> _instances;
			protected int _preferredCount;
			protected Vehicle.VehicleType _vehicleType;
		}

		public class RoadStats
		{
			public RoadStats(VehicleManager owner, int type)
			{
				_owner = owner;
				_type = type;
				_area = 0;
				_registrations = new List<VehicleRegistration>();
				_readOnlyRegistrations = _registrations.AsReadOnly();
			}

			public VehicleManager Owner
			{
				get
				{
					return this._owner;
				}
			}

			public int Type
			{
				get
				{
					return this._type;
				}
			}

			public int Area
			{
				get
				{
					return this._area;
				}

				set
				{
					this._area = value;
				}
			}

			/// <summary>
			/// The read-only wrapper is created once over the live list, so it shows later
			/// registrations and removals without letting callers edit the list.
			/// </summary>
			public IList<VehicleRegistration> Registrations
			{
				get
				{
					return this._readOnlyRegistrations;
				}
			}

			public VehicleRegistration RegisterVehicle(Vehicle.VehicleType vehicleType, params GameObject[] prefabs)
			{
				VehicleRegistration registration = CreateRegistrationForPrefabs(vehicleType, prefabs);
				this._registrations.Add(registration);

				return registration;
			}

			/// <summary>
			/// Only drops the registration from the list; its live vehicles are not destroyed and
			/// are no longer counted by any refresh.
			/// </summary>
			public void UnregisterVehicle(VehicleRegistration registration)
			{
				this._registrations.Remove(registration);
			}

			/// <summary>
			/// Virtual factory so a subclass of RoadStats can supply a subclass of
			/// VehicleRegistration.
			/// </summary>
			protected virtual VehicleRegistration CreateRegistrationForPrefabs(Vehicle.VehicleType vehicleType, params GameObject[] prefabs)
			{
				return new VehicleRegistration(this, vehicleType, prefabs);
			}

			protected VehicleManager _owner;
			protected int _type;
			protected int _area;
			protected List<VehicleRegistration> _registrations;
			protected IList<VehicleRegistration> _readOnlyRegistrations;
		}

		public IsometricGrid grid;

		protected bool needsRefresh = false;
		protected Dictionary<int, RoadStats> statsDictionary = new Dictionary<int, RoadStats>();

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void LateUpdate()
		{
			RefreshVehiclesIfNeeded();
		}

		public virtual void WillBeginBuildingRoads(int type)
		{
		}

		/// <summary>
		/// Area counts road cells per type: it goes up here and down in WillDestroyRoadAt. Neither
		/// call requests a refresh; DidFinishBuildingRoads does that once per build.
		/// </summary>
		public virtual void DidBuildRoadAt(GridIndex index, Road road)
		{
			RoadStats stats = GetStatsForRoadType(road.type);
			stats.Area++;
		}

		public virtual void WillDestroyRoadAt(GridIndex index, Road road)
		{
			RoadStats stats = GetStatsForRoadType(road.type);
			stats.Area--;
		}

		public virtual void DidFinishBuildingRoads()
		{
			SetNeedsRefresh();
		}

		public virtual void DidBuildTileAt(GridIndex index, GridTile tile)
		{
		}

		public virtual void WillDestroyTileAt(GridIndex index, GridTile tile)
		{
		}

		/// <summary>
		/// Ignores null or not-stuck vehicles. A stuck one is taken out of its registration and
		/// destroyed, and the refresh then spawns a replacement if the registration is below its
		/// preferred count.
		/// </summary>
		public virtual void VehicleStuck(Vehicle vehicle)
		{
			if ((!vehicle) || (!vehicle.IsStuck))
			{
				return;
			}

			RoadStats stats = GetStatsForRoadType(vehicle.RoadType);

			foreach (var registration in stats.Registrations)
			{
				int index = registration.Instances.IndexOf(vehicle);

				if (index >= 0)
				{
					registration.Instances.RemoveAt(index);
					break;
				}
			}

			GameObject.Destroy(vehicle.gameObject);

			SetNeedsRefresh();
		}

		/// <summary>
		/// Creates and caches the stats on first use, so a road type never seen before returns an
		/// empty RoadStats, not null.
		/// </summary>
		public RoadStats GetStatsForRoadType(int type)
		{
			RoadStats stats;

			if (!statsDictionary.TryGetValue(type, out stats))
			{
				stats = CreateStatsForRoadType(type);
				statsDictionary.Add(type, stats);
			}

			return stats;
		}

		protected virtual RoadStats CreateStatsForRoadType(int type)
		{
			return new RoadStats(this, type);
		}

		protected void SetNeedsRefresh()
		{
			needsRefresh = true;
		}

		protected void RefreshVehiclesIfNeeded()
		{
			if (!needsRefresh)
			{
				return;
			}

			// The flag is cleared before RefreshVehicles runs. If the grid is unset, this request
			// is dropped until something marks a refresh again.
			needsRefresh = false;
			RefreshVehicles();
		}

		protected void RefreshVehicles()
		{
			if (!grid)
			{
				return;
			}

			// Destroy vehicles

			foreach (var stats in statsDictionary.Values)
			{
				foreach (var registration in stats.Registrations)
				{
					while (registration.Instances.Count > registration.PreferredCount)
					{
						// Removes from the end, so the most recently spawned vehicles are
						// destroyed first.
						int instanceIndex = registration.Instances.Count - 1;
						Vehicle vehicle = registration.Instances[instanceIndex];
						registration.Instances.RemoveAt(instanceIndex);
						GameObject.Destroy(vehicle.gameObject);
					}
				}
			}

			// Create vehicles

			foreach (var stats in statsDictionary.Values)
			{
				// The road list is scanned only once per road type, and only when some
				// registration needs vehicles. FindRandomAvailableRoad prunes dead ends from it,
				// so later registrations do not re-check them.
				List<Road> roads = null;
				// roadsLeft starts true and becomes false only when no spawnable road is left;
				// once that happens, the remaining registrations of this road type are skipped
				// until the next refresh, because they would draw from the same exhausted road
				// list.
				bool roadsLeft = true;

				foreach (var registration in stats.Registrations)
				{
					while (registration.Instances.Count < registration.PreferredCount)
					{
						if (roads == null)
						{
							roads = FindRoadsOfType(stats.Type);
						}

						// A good road stays in the list, so several vehicles can be spawned on the
						// same road.
						Road road = FindRandomAvailableRoad(roads);

						if (!road)
						{
							// No road left to spawn on. Stop looking for more roads of this type on this iteration.
							roadsLeft = false;
							break;
						}

						var tile = road.GetComponent<GridTile>();

						if ((registration.Prefabs == null) || (registration.Prefabs.Length == 0))
						{
							Debug.LogError("Failed to instantiate a vehicle for " + registration + " because it has no prefabs.");
							break;
						}

						// Random.Range with ints excludes the upper bound, so every prefab index
						// from 0 to Length-1 can be chosen.
						var prefab = registration.Prefabs[UnityEngine.Random.Range(0, registration.Prefabs.Length)];
						var instance = GameObject.Instantiate(prefab);
						var component = instance.GetComponent<Vehicle>();

						if (!component)
						{
							Debug.LogError("Failed to instantiate a vehicle for " + registration + " because prefab " + prefab + " is not a Vehicle.");
							GameObject.Destroy(instance);
							// The failed instance is destroyed and this registration spawns no more
							// until the next refresh, so prefabs that all lack a Vehicle cannot
							// keep the loop going.
							break;
						}

						component.transform.parent = grid.transform;

						GridIndex index = tile.element.Index;
						// Picks a cell covered by a multi-cell tile by stepping back from the
						// element's index. For a tile of size u=2, the offset is 0 or 1.
						index.u -= UnityEngine.Random.Range(0, tile.size.u);
						index.v -= UnityEngine.Random.Range(0, tile.size.v);

						// The vehicle is added to Instances before SpawnAt, so it counts toward
						// the preferred count even if spawning later reports it stuck.
						registration.Instances.Add(component);
						component.SpawnAt(index, stats.Type);
					}

					if (!roadsLeft)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Scans every grid cell row by row and keeps tiles whose Road component matches the type.
		/// It returns an empty list when no grid is set.
		/// </summary>
		protected List<Road> FindRoadsOfType(int type)
		{
			List<Road> roads = new List<Road>();

			if (!grid)
			{
				return roads;
			}

			GridSize gridSize = grid.Size;

			for (int v = 0; v < gridSize.v; v++)
			{
				for (int u = 0; u < gridSize.u; u++)
				{
					GridTile tile = grid[u, v].Tile;

					if (!tile)
					{
						continue;
					}

					Road road = tile.GetComponent<Road>();

					if (road && (road.type == type))
					{
						roads.Add(road);
					}
				}
			}

			return roads;
		}

		/// <summary>
		/// Draws random roads until it finds one with at least two same-type neighbours among the
		/// four cells at v-1, u+1, v+1 and u-1. Roads that fail are removed from the caller's list.
		/// It returns null once the list is empty.
		/// </summary>
		protected Road FindRandomAvailableRoad(List<Road> roads)
		{
			Road road = null;

			while ((roads.Count > 0) && (!road))
			{
				int index = UnityEngine.Random.Range(0, roads.Count);
				road = roads[index];

				// Make sure we are not nestled into a spot where we can't get out

				GridIndex roadIndex = road.GetComponent<GridTile>().index;
				int availableExits = 0;

				roadIndex.v--;
				if (Road.RoadExists(grid, roadIndex, road.type))
					availableExits++;

				roadIndex.v++;
				roadIndex.u++;
				if (Road.RoadExists(grid, roadIndex, road.type))
					availableExits++;

				roadIndex.u--;
				roadIndex.v++;
				if (Road.RoadExists(grid, roadIndex, road.type))
					availableExits++;

				roadIndex.v--;
				roadIndex.u--;
				if (Road.RoadExists(grid, roadIndex, road.type))
					availableExits++;

				// This restores roadIndex to the road's own cell after the four probes.
				roadIndex.u++;
				// A road with one neighbour, such as the end of a dead-end street, is discarded: a
				// vehicle spawned there could not drive out.
				if (availableExits < 2)
				{
					roads.RemoveAt(index);
					road = null;
				}
			}

			return road;
		}
	}
}

/*
 * Moves a sprite vehicle along roads on an isometric grid, one cell at a time, and picks a random
 * accessible neighbour each time it reaches a cell centre. SpawnAt must run first. It takes the
 * grid from the parent island, stores the road type, rolls a speed, places the vehicle on the cell
 * centre and calls FindDirection. Each Update spends the frame's animation delta moving location
 * toward targetLocation, and may re-target several times in one frame. When no route exists, the
 * stuck flag is set and the island's vehicle manager is told every frame. A single balloon can be
 * attached; its collected or expired event detaches it and removes its icon.
 */
using UnityEngine;
using System;
using IXBERO.Scheduling;

namespace LanvoRix
{
	[RequireComponent (typeof(SpriteRenderer))]
    public class Vehicle : MonoBehaviour
	{
		/// <summary>
		/// Sprite set for one heading. SetDirection indexes _vehicleSprites by (int)Direction, so
		/// that array needs four entries ordered North, East, South, West.
		/// </summary>
		[Serializable]
		public struct VehicleSprite
		{
			[SerializeField]
			private Sprite[] _sprites;

			[SerializeField]
			private bool _flipped;

			public Sprite[] Sprites
			{
				get { return _sprites; }
			}

			public bool IsFlipped
			{
				get { return _flipped; }
			}
		}

		public enum Direction
		{
			/// <summary>
			/// These values are relied on: opposite pairs differ by exactly 2, InvertDirection XORs
			/// with 2, and __du, __dv, offsets and _vehicleSprites are indexed by them.
			/// </summary>
			North = 0, East = 1, South = 2, West = 3
		}

		public enum VehicleType
		{
			None = -99,
			Civilian = -2,
			Taxi = -1,

			Ambulance = 1,
			FireTruck = 2,
			Police = 3,
		}

		// ===========================================================

		public bool canMoveOnBriges;
		/// <summary>
		/// Update runs its per-frame road check only when this is greater than zero. The check
		/// itself uses roadType, the value passed to SpawnAt.
		/// </summary>
		public int requiredRoadType;

		public SpriteRenderer spriteRenderer;

		/// <summary>
		/// SpawnAt picks the speed with Random.Range between these. The equal defaults give a
		/// constant 0.5 grid units per second.
		/// </summary>
		public float minSpeed = 0.5f;
		public float maxSpeed = 0.5f;

		/// <summary>
		/// Per-direction shift in grid units that changes only where the sprite is drawn: x is
		/// added to u and y to v. UpdateTransform skips it if the array is null or too short.
		/// </summary>
		public Vector2[] offsets = new Vector2[4];

		public VehicleType type = VehicleType.Civilian;

		[SerializeField]
		private PELNEZA.AnimatedSprite _animatedSprite;

		[SerializeField]
		private VehicleSprite[] _vehicleSprites;

		/// <summary>
		/// The manager of the icons shown above this vehicle
		/// </summary>
		[SerializeField]
		private GridTileIconManager _gridTileIconManager;

		// ===========================================================

		protected IsometricGrid grid;
		protected Vector3 originalScale;
		protected float speed;

		protected Direction direction;

		protected int roadType = -1;

		protected GridPoint location = new GridPoint(-1f, -1f);
		protected GridPoint targetLocation = new GridPoint(-1f, -1f);

		/// <summary>
		/// Starts true so that Update moves nothing until FindDirection has chosen a target.
		/// </summary>
		protected bool stuck = true;

		protected string cachedName = string.Empty;

		// ===========================================================

		/// <summary>
		/// Gets the road type this vehicle moves on.
		/// </summary>
		/// <value>The type of the road this vehicle can use.</value>
		public int RoadType { get { return roadType; } }

		/// <summary>
		/// Returns the current grid point.
		/// </summary>
		/// <returns>The grid point.</returns>
		public GridPoint CurrentLocation { get { return location; } }

		/// <summary>
		/// Returns the current direction.
		/// </summary>
		/// <returns>The current direction.</returns>
		public Direction CurrentDirection { get { return direction; } }

		/// <summary>
		/// Returns a flag that indicates if the vehicle has no target and therefore cannot move anywhere.
		/// </summary>
		public bool IsStuck { get { return stuck; } }

		/// <summary>
		/// Gets or sets the speed of this vehicle in grid units per second.
		/// </summary>
		public float Speed { get { return speed; } set { speed = value; } }

		/// <summary>
		/// The balloon that this vehicle might have collected.
		/// </summary>
		private Balloon _balloon;

		/// <summary>
		/// Gets the balloon that this vehicle might have collected. Will return null if none was collected.
		/// </summary>
		/// <value>The collected balloon.</value>
		public Balloon Balloon { get { return _balloon; } }

		// ===========================================================

		// Checks if two directions are opposite
		public static bool DirectionsAreOpposite(Direction dir1, Direction dir2)
		{
			// North(0) with South(2) and East(1) with West(3) give 2. Neighbours such as West(3)
			// with North(0) give 3 or 1.
			return Math.Abs((int)dir1 - (int)dir2) == 2;
		}

		// Returns the index moved one step in the given direction
		public static GridIndex ApplyDirection(GridIndex index, Direction dir)
		{
			// GridIndex is a struct, so n is a copy and the caller's index is unchanged. For
			// example, (3,5) moved North becomes (3,4).
			GridIndex n = index;
			n.u += __du[(int)dir];
			n.v += __dv[(int)dir];
			return n;
		}

		// Inverts the direction
		public static Direction InvertDirection(Direction dir)
		{
			// XOR with 2 maps 0↔2 and 1↔3, which is North↔South and East↔West.
			return dir ^ Direction.South;
		}

		// Unity events start here --------------------------------------------

		protected virtual void Awake()
		{
			cachedName = name;
			originalScale = transform.localScale;
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			// The frame's time budget. Trace: speed 0.5, distance 0.2, delta 1. The step of 0.5
			// overshoots, so the vehicle snaps to the target, re-targets and keeps 1 − 0.4 = 0.6
			// s. Next pass: a 0.3 step is less than the distance of 1, so it moves 0.3 and stops.
			float remainingTime = Timing.GetDeltaTime (PELNEZAEnums.DeltaTimeType.Animation);
            
            bool moved = false;
			while (!stuck && remainingTime > 0f)
			{
				float distance = location.DistanceTo(targetLocation);
				// Stops spinning once the vehicle has snapped and has no real distance left. On
				// the first pass a zero distance goes to the snap branch, which calls
				// FindDirection again. This happens when the previous FindDirection found no road
				// object and left the target unchanged.
				if (distance < 1e-06 && moved)
				{
					break;
				}
				float positionDelta = speed * remainingTime;
                
				if (positionDelta < distance)
				{
					// A per-second velocity along the heading's axis. FindDirection always targets
					// a direct neighbour, so moving along one axis reaches the target.
					GridPoint addition = new GridPoint(0f, 0f);
					switch (direction)
					{
                    case Direction.North:
                        addition = new GridPoint(0f, -speed);
						break;

					case Direction.East:
                        addition = new GridPoint(speed, 0f);
						break;

					case Direction.South:
                        addition = new GridPoint(0f, speed);
						break;

					case Direction.West:
                        addition = new GridPoint(-speed, 0f);
						break;
					}
					location.u += addition.u * remainingTime;
					location.v += addition.v * remainingTime;
					distance -= positionDelta;
					remainingTime = 0f;
				}
				else
				{
					location = targetLocation;
					FindDirection(true);
                    moved = true;
					remainingTime -= (distance / speed);
				}
			}

			// Re-checks the floored cell under the vehicle each frame, so a road removed while the
			// vehicle is travelling stops it.
			if (!stuck && requiredRoadType > 0)
			{
				GridIndex gridLocation;
				gridLocation.u = Mathf.FloorToInt(location.u);
				gridLocation.v = Mathf.FloorToInt(location.v);
				if (!Road.RoadExists(grid, gridLocation, roadType, canMoveOnBriges))
				{
					stuck = true;
				}
			}

			if (stuck)
			{
				IsometricIsland.GetParent(this).vehicleManager.VehicleStuck(this);
			}

			UpdateTransform();
		}

        protected virtual void OnDestroy()
        {
            // Unsubscribes so the balloon's events no longer call back into a destroyed vehicle.
            if (_balloon != null)
            {
                _balloon.CollectedEvent -= OnBalloonCollected;
                _balloon.ExpiredEvent -= OnBalloonExpired;
                _balloon = null;
            }
        }

		// Public functions start here --------------------------------------------
		public virtual void SpawnAt(GridIndex index, int roadType)
		{
			// If no grid is found, the method logs and returns. The vehicle then stays stuck and
			// is never positioned.
			IsometricIsland island = IsometricIsland.GetParent (this);
			grid = island.grid;
			if (grid == null)
			{
				Debug.LogError("Vehicle " + this + " couldn't find a grid in SpawnAt().");
				return;
			}

			this.roadType = roadType;
			transform.parent = grid.transform;

			speed = UnityEngine.Random.Range(minSpeed, maxSpeed);

			// Adding 0.5 places the vehicle on the cell centre, e.g. index (4,7) gives (4.5,7.5).
			// Targets use the same convention, so travel runs centre to centre.
			location = new GridPoint(index);
			location.u += 0.5f;
			location.v += 0.5f;

			UpdateTransform();
			// false because there is no previous heading to avoid.
			FindDirection(false);
        }

		public void ShowBalloon(Balloon balloon)
		{
			// Accepts only when no balloon is held and the argument is non-null. Otherwise it logs
			// an error and keeps the current one.
			if (_balloon == null && balloon != null)
			{
				_balloon = balloon;

				_balloon.CollectedEvent += OnBalloonCollected;
				_balloon.ExpiredEvent += OnBalloonExpired;

				BalloonView balloonView = _gridTileIconManager.SetIcon<BalloonView>(_balloon.GridTileIcon);
                balloonView.Init(_balloon);
			}
			else
			{
				Debug.LogError("Can't show two balloons on a vehicle.");
			}
		}

		// Protected functions start here -----------------------------------------
		protected virtual void FindDirection(bool dontTurnBack)
		{
			// Candidates are collected in the order North, East, South, West, up to four.
			GridIndex[] accessableIndices = new GridIndex[4];
			Direction[] accessableDirections = new Direction[4];
			int numAccessableIndices = 0;

			GridIndex gridLocation;
			gridLocation.u = Mathf.FloorToInt(location.u);
			gridLocation.v = Mathf.FloorToInt(location.v);

			if (!Road.RoadExists(grid, gridLocation, roadType, canMoveOnBriges))
			{
				stuck = true;
				return;
			}

			// A null road returns without touching stuck or the target, so Update retries on a
			// later frame.
			Road road = Road.GetRoadOfTypeAt(grid, gridLocation, roadType, true);
			if (road == null)
			{
				return;
			}

			GridIndex index = gridLocation;

			// index steps around the current cell: v−1, then u+1, v+1 and u−1. A neighbour counts
			// only if both its road and the current road accept the same direction value.
			index.v -= 1;
			if (HasAccessableNeighbour(index, Direction.North)
			    && road.IsAccessableFrom(Direction.North, roadType))
			{
				accessableIndices[numAccessableIndices] = index;
				accessableDirections[numAccessableIndices] = Direction.North;
				++numAccessableIndices;
			}

			index.v += 1;
			index.u += 1;
			if (HasAccessableNeighbour(index, Direction.East)
			    && road.IsAccessableFrom(Direction.East, roadType))
			{
				accessableIndices[numAccessableIndices] = index;
				accessableDirections[numAccessableIndices] = Direction.East;
				++numAccessableIndices;
			}

			index.u -= 1;
			index.v += 1;
			if (HasAccessableNeighbour(index, Direction.South)
			    && road.IsAccessableFrom(Direction.South, roadType))
			{
				accessableIndices[numAccessableIndices] = index;
				accessableDirections[numAccessableIndices] = Direction.South;
				++numAccessableIndices;
			}

			index.v -= 1;
			index.u -= 1;
			if (HasAccessableNeighbour(index, Direction.West)
			    && road.IsAccessableFrom(Direction.West, roadType))
			{
				accessableIndices[numAccessableIndices] = index;
				accessableDirections[numAccessableIndices] = Direction.West;
				++numAccessableIndices;
			}

			index.u += 1;

			// Drops the reverse of the current heading only when another option remains, so dead
			// ends still allow a U-turn. Later entries shift left to keep their order. Example:
			// heading East with candidates North, South, West leaves North and South.
			if (dontTurnBack && numAccessableIndices > 1)
			{
				for (int i = 0; i < numAccessableIndices; ++i)
				{
					if (Vehicle.DirectionsAreOpposite(this.direction,  accessableDirections[i]))
					{
						for (int k = i; k < numAccessableIndices - 1; ++k)
						{
							accessableIndices[k] = accessableIndices[k + 1];
							accessableDirections[k] = accessableDirections[k + 1];
						}
						--numAccessableIndices;
						break;
					}
				}
			}

			if (numAccessableIndices == 0)
			{
				stuck = true;
				return;
			}

			stuck = false;
			// The integer Random.Range excludes the upper bound, so each candidate is equally
			// likely.
			int pickedIndex = UnityEngine.Random.Range(0, numAccessableIndices);
			GridIndex pickedNeighbour = accessableIndices[pickedIndex];

			targetLocation = new GridPoint(pickedNeighbour);
			targetLocation.u += 0.5f;
			targetLocation.v += 0.5f;

			SetDirection(accessableDirections[pickedIndex]);
		}

		protected virtual void SetDirection(Direction direction)
		{
			this.direction = direction;

			// Needs _vehicleSprites to hold an entry for every direction value.
			VehicleSprite vehicleSprites = _vehicleSprites[(int)direction];

			_animatedSprite.ReplaceSprites(vehicleSprites.Sprites);
			spriteRenderer.flipX = vehicleSprites.IsFlipped;

			UpdateTransform();
		}

		protected virtual void UpdateTransform()
		{
			GridPoint pos = location;
			int dirInt = (int)direction;
			if (offsets != null && dirInt >= 0 && dirInt < offsets.Length)
			{
				pos.u += offsets[dirInt].x;
				pos.v += offsets[dirInt].y;
			}
			Vector3 position = grid.GetPositionForGridPoint(pos);
			position.z = 0f;
			transform.localPosition = position;

			// Integer division gives North/East → 1 and South/West → 0. That is added to the
			// tile's sorting order for the truncated cell, to layer the sprite against nearby
			// tiles.
			int gridOffset = 1 - (dirInt / 2);
			spriteRenderer.sortingOrder = GridTile.GetSortingOrder(new GridIndex((int)location.u, (int)location.v), new GridSize(1, 1)) + gridOffset;
		}

		// Private functions start here -----------------------------------------

		private bool HasAccessableNeighbour(GridIndex index, Direction dir)
		{
			// Unlike the current-cell lookup in FindDirection, this passes canMoveOnBriges.
			Road road = Road.GetRoadOfTypeAt(grid, index, roadType, canMoveOnBriges);
			if (road == null)
			{
				return false;
			}
			return road.IsAccessableFrom(dir, roadType);
		}

        /// <summary>
        /// Works on the stored _balloon rather than the argument. Icon removal is skipped without a
        /// manager, but unsubscribing always happens.
        /// </summary>
        private void RemoveBalloon(Balloon balloon)
        {
            if (_gridTileIconManager != null)
            {
                _gridTileIconManager.RemoveIcon(_balloon.GridTileIcon);
            }
            _balloon.CollectedEvent -= OnBalloonCollected;
            _balloon.ExpiredEvent -= OnBalloonExpired;
            _balloon = null;
        }

        private void OnBalloonExpired(Balloon balloon)
        {
            RemoveBalloon(balloon);
        }

        private void OnBalloonCollected(Balloon balloon)
        {
            RemoveBalloon(balloon);
        }

		// Private static data --------------------------------------------
		private static int[] __du = { 0, 1, 0, -1 };
		/// <summary>
		/// Unit steps per Direction index: North v−1, East u+1, South v+1, West u−1. These match
		/// the axes used by FindDirection and by Update's movement.
		/// </summary>
		private static int[] __dv = { -1, 0, 1, 0 };

	}
}

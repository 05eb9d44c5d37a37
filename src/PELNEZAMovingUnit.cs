using LanvoRix;
using UnityEngine;

/// <summary>
/// Moves a unit in grid coordinates at a fixed speed per second toward a target point.
/// </summary>
public class PELNEZAMovingUnit : MonoBehaviour
{

    private GridPoint _movement = new GridPoint(0, 0);
	private GridPoint _location = new GridPoint(0, 0);
	private GridPoint _targetLocation = new GridPoint(0, 0);

	private IsometricGrid _grid;
	private Renderer _renderer;

	public PELNEZAAnimatedCreature _animatedUnit;
	public float _movementSpeed; 

	public IsometricGrid grid { get { return _grid; } }
	public GridPoint position  { get { return _location; } }
	public GridPoint movement { get { return _movement; } }

	private void Awake()
	{
		_renderer = GetComponent<Renderer>();
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;

		// Compute delta between target location and current
		GridPoint delta = _targetLocation - _location;

		// So, movement speed per second is units travelled towards
		// target multiplied by delta time, which is the difference between
		// the last frame and now
		float movement = _movementSpeed * deltaTime;

		// Distance between locations
		float distance = _location.DistanceTo( _targetLocation );

		// If supposed movement is greater or eqal to total distance,
		// position ourselves directly to the target location. Else
		// apply our movement normally, continuing towards target
		if( movement >= distance )
		{
			// Snapping avoids overshooting when one frame's step would pass the target.
			_location = _targetLocation;
			_animatedUnit.SetMoving( false );
		}
		else
		{
			// The normalized delta scaled by speed times deltaTime, e.g. speed 2 at 0.5 s per
			// frame gives a 1-unit step.
			_movement = delta.normalized.times( movement );
			_location += _movement;
			_animatedUnit.SetDirection( new Vector2( _movement.u, _movement.v ), true );
		}

		// Apply movement to transform
		UpdateTransform();
	}

	/// <summary>
	/// Must be called before the first Update, since UpdateTransform uses the grid.
	/// </summary>
	public virtual void SpawnAt( IsometricGrid citygrid, GridPoint startLocation )
	{
		_grid = citygrid;

		// Make sure locations are the same (no movement will be apply)
		_targetLocation = _location = startLocation;

		// Force update view just in case
		UpdateTransform();
	}

	public void Stop()
	{
		// Make sure target location is the same as location, movement
		// will be safely stopped in Update on the next tick
		_targetLocation = _location;
	}

	/// <summary>
	/// Pass-through for external classes to set the character target location.
	/// </summary>
	public void SetTargetLocation( GridPoint newTarget )
	{
		GridIndex targetGridPosition = new GridIndex( newTarget );

		// Determine target coordinates in grid, and clear if it is occupied
		if( !_grid.IsWithinBounds( targetGridPosition ) || _grid[targetGridPosition].Unlocked )
		{
			Stop();
		}
		else
		{
			_targetLocation = newTarget;
		}
	}

	private void UpdateTransform()
	{
		this.transform.localPosition = _grid.GetPositionForGridPoint( _location );
		// Sorting uses the tile under the unit, with a 1x1 footprint, so it layers like a one-tile
		// object.
		_renderer.sortingOrder = GridTile.GetSortingOrder( new GridIndex( _location), new GridSize(1, 1) );
	}
}

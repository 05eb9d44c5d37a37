using System.Collections.Generic;
using LanvoRix;
using UnityEngine;

/// <summary>
/// Keeps a moving unit with its herd: when it stands, it walks to a place near the herd's middle.
/// </summary>
[RequireComponent(typeof(PELNEZAMovingUnit))]
public class Boid : MonoBehaviour
{
    public float wanderRadius = 2f;

    private List<Boid> _herd = new List<Boid>();
    private GridPoint _lastPosition = new GridPoint(-1, -1);

    public void SetHerd(List<Boid> herd)
    {
        _herd = herd;
    }

    private void Update()
    {
        // The unit still walks while it moves; once it stands, it has arrived or its target was refused.
        var unit = GetComponent<PELNEZAMovingUnit>();
        var walking = unit.position.DistanceTo(_lastPosition) > 0;
        _lastPosition = unit.position;
        if (walking)
            return;
        var middle = new GridPoint(0, 0);
        foreach (var boid in _herd)
            middle += boid.GetComponent<PELNEZAMovingUnit>().position;
        middle = _herd.Count > 0 ? middle.times(1f / _herd.Count) : unit.position;
        unit.SetTargetLocation(middle + new GridPoint(Random.Range(-wanderRadius, wanderRadius), Random.Range(-wanderRadius, wanderRadius)));
    }
}

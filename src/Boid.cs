using System.Collections.Generic;
using LanvoRix;
using UnityEngine;

/// <summary>
/// Keeps a moving unit with its herd: when it has arrived, it walks to a place near the herd's middle.
/// </summary>
[RequireComponent(typeof(PELNEZAMovingUnit))]
public class Boid : MonoBehaviour
{
    public float wanderRadius = 2f;

    private List<Boid> _herd = new List<Boid>();
    private GridPoint _target = new GridPoint(-1, -1);

    public void SetHerd(List<Boid> herd)
    {
        _herd = herd;
    }

    private void Update()
    {
        var unit = GetComponent<PELNEZAMovingUnit>();
        if (unit.position.DistanceTo(_target) > .01f && unit.movement.DistanceTo(new GridPoint(0, 0)) > 0)
            return;
        var middle = new GridPoint(0, 0);
        foreach (var boid in _herd)
            middle += boid.GetComponent<PELNEZAMovingUnit>().position;
        middle = _herd.Count > 0 ? middle.times(1f / _herd.Count) : unit.position;
        _target = middle + new GridPoint(Random.Range(-wanderRadius, wanderRadius), Random.Range(-wanderRadius, wanderRadius));
        unit.SetTargetLocation(_target);
    }
}

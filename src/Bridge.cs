/*
 * Once the tile reaches Preview or Created status, sets the front object's z from the grid depth
 * two rows further along v, and does so only once.
 */
using UnityEngine;
using LanvoRix;

[RequireComponent(typeof(GridTile))]
[RequireComponent(typeof(Road))]
public class Bridge : MonoBehaviour
{

    public GameObject front;

    private bool didFixFrontZ = false;

    void OnGridTileStatusChanged()
    {
        if (!didFixFrontZ && front != null)
        {
            GridTile tile = GetComponent<GridTile>();

            if (tile.status == GridTile.Status.Preview || tile.status == GridTile.Status.Created)
            {
                IsometricGrid grid = IsometricIsland.GetParent(this).grid;
                GridIndex index = tile.index;
                index.v += 2;

                Vector3 pos = front.transform.localPosition;
                // Subtracting this object's local z offsets the grid depth by the bridge's own
                // depth before it is assigned as front's local z.
                pos.z = -transform.localPosition.z + grid.GetZForGridIndex(index);
                front.transform.localPosition = pos;

                didFixFrontZ = true;
            }
        }
    }
}

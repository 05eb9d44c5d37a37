/*
 * Five seconds after Start, lays tiles over the grid for one surface type. For each cell (i, j) it
 * checks whether (i-1, j-1), (i, j-1), (i-1, j) and (i, j) hold that type and turns the answers
 * into a 4-bit sprite index. Tiles are pooled: RemoveSprites hides them, and AddSprites reuses
 * them in order before instantiating new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using LanvoRix;

public class PELNEZADisasterManager : MonoBehaviour {

    public IsometricGrid grid;
    public PELNEZAEnums.SurfaceType elementType;
    public GameObject prefab;   //tile prefab
    public Sprite[] sprites;     //all sprites there is
    protected List<GridTile> tiles = new List<GridTile>();

    // Use this for initialization
    protected void Start()
    {
        Invoke("AddSprites", 5.0f);
    }

    public void AddSprites()
    {
        // Counts pooled tiles used in this pass, so reuse always starts from the first tile.
        int currenttilenumber = 0;
        for (int i = 0; i < grid.Size.u; ++i)
        {
            for (int j = 0; j < grid.Size.v; ++j)
            {
                bool prevUPrevVMatches = getElementType(i - 1, j - 1) == (int)elementType;
                bool thisUPrevVMatches = getElementType(i, j - 1) == (int)elementType;
                bool prevUThisVMatches = getElementType(i - 1, j) == (int)elementType;
                bool thisUThisVMatches = getElementType(i, j) == (int)elementType;

                int spriteNumber = GetSpriteNumber(prevUPrevVMatches, thisUPrevVMatches, prevUThisVMatches, thisUThisVMatches);    //sprite number of child

                // Index 0 means none of the four cells match, so no tile is placed.
                if (spriteNumber > 0)
                {
                    GridTile tile;

                    if (currenttilenumber < tiles.Count)
                    {
                        tile = tiles[currenttilenumber++];
                        tile.gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObject child = Instantiate(prefab);
                        tile = child.GetComponent<GridTile>();
                        tiles.Add(tile);
                        ++currenttilenumber;
                    }

                    SpriteRenderer s = tile.GetComponent<SpriteRenderer>();
                    // Indexes up to 15 are possible, so the array needs entries through index 15.
                    s.sprite = sprites[spriteNumber];
                    
                    tile.transform.parent = grid.transform;
                    tile.index = new GridIndex(i, j);
                    tile.UpdateTransform();
                }
            }
        }
    }

    public void RemoveSprites()
    {
        foreach (GridTile child in tiles)
        {
            child.gameObject.SetActive(false);
            // Moves hidden tiles back under this object until the next AddSprites.
            child.transform.parent = transform;
        }
    }

    /// <summary>
    /// Builds the index as a bit mask: (i, j) adds 8, (i, j-1) adds 4, (i-1, j) adds 2 and (i-1,
    /// j-1) adds 1. If only (i, j) and (i-1, j) match, the result is 8 + 2 = 10.
    /// </summary>
    private int GetSpriteNumber(bool prevUPrevVMatches, bool thisUPrevVMatches, bool prevUThisVMatches, bool thisUThisVMatches)
    {
        int TileNumber = 0;

        if (thisUThisVMatches)
        {
            TileNumber += 8; ;
        }
        if (prevUThisVMatches)
        {
            TileNumber += 2;
        }
        if (thisUPrevVMatches)
        {
            TileNumber += 4;
        }
        if (prevUPrevVMatches)
        {
            TileNumber += 1;
        }

        return TileNumber;
    }
    private int getElementType(int u, int v)
    {
        // Cells outside the grid read as 0, so at i = 0 or j = 0 the missing neighbours match only
        // when elementType equals 0.
        if (u >= 0 && u < grid.Size.u && v >= 0 && v < grid.Size.v)
        {
            return grid[u, v].Type;
        }
        return 0;
    }

}

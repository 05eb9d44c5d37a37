using System.Collections.Generic;
using System.Linq;
using LanvoRix;
using UnityEngine;

/// <summary>
/// At start this spawns one herd of horses on a random locked expansion block.
/// </summary>
public class PELNEZAAnimalManager : MonoBehaviour
{
    [SerializeField] private IsometricGrid grid;
    [SerializeField] private PELNEZAExpansions expansions;
    [SerializeField] private GameObject[] horsePrefabs;

    private AttachedElementTypeList animalAllowedTiles;
    public int animalCount = 10;

    // Start is called before the first frame update
    void Start()
    {
        // Allowed surfaces come from the first prefab only, so every horse prefab uses the same
        // tiles and horsePrefabs must hold at least one entry.
        animalAllowedTiles = horsePrefabs[0].GetComponent<AttachedElementTypeList>();
        transform.position = grid.transform.position;
        InitialiseAnimals();
    }

    private void InitialiseAnimals()
    {
        var freeExpansionBlocks = GetFreeBlocks();

        //check if there is no free block
        if (freeExpansionBlocks.Count == 0)
        {
            Debug.LogWarning("No free blocks for animals; no animals");
            return;
        }

        //pick a random free block
        PELNEZAExpansions.ExpansionBlock block = freeExpansionBlocks[Random.Range(0, freeExpansionBlocks.Count)];        

        //grab all suitable elements within the block
        var suitableElements = GetSuitableElements(block);

        List<Boid> movements = new List<Boid>();
        // Take the suitable elements and select one for animal spawn, then one for target location and append to boid
        for (int i = 0; i < animalCount; i++)
        {
            // Spawn and target are drawn independently and may be the same element. The list is
            // not empty because the block passed the more-than-half test.
            var newAnimal = CreateHorseAt(new GridPoint(suitableElements[Random.Range(0, suitableElements.Count)].Index));
            newAnimal.SetTargetLocation(new GridPoint(suitableElements[Random.Range(0, suitableElements.Count)].Index));
            movements.Add(newAnimal.GetComponent<Boid>());
        }

        //Let each boid know all of the boids so we can create a herd
        foreach (var boid in movements)
        {
            // Every boid gets the same list, and that list includes itself.
            boid.SetHerd(movements);
        }        
    }

    PELNEZAMovingUnit CreateHorseAt(GridPoint place)
    {
        // The integer Random.Range excludes its upper bound, so every prefab index can be picked.
        var horse = Instantiate(horsePrefabs[Random.Range(0, horsePrefabs.Count())]);
        horse.transform.parent = transform;
        var animal = horse.GetComponent<PELNEZAMovingUnit>();
        animal.SpawnAt(grid, place);
        return animal;
    }

    List<PELNEZAExpansions.ExpansionBlock> GetFreeBlocks()
    {
        var blocks = new List<PELNEZAExpansions.ExpansionBlock>();

        //cycle through blocks
        foreach (var block in expansions.AllBlocks)
        {
            //if next block is null
            if (block == null)
            {
                continue;
            }
            
            // Without the list no block can be tested, so each block is skipped and no animals
            // spawn.
            if (animalAllowedTiles == null)
            {
                Debug.LogError("Animal prefab has no attached element type list, to get the allowed tiles to walk on");
                continue;
            }

            //locked block with more than half of its elements suitable
            if (!block.Unlocked && (GetSuitableElements(block).Count > (block.AvailableElements / 2)))
            {
                blocks.Add(block);
            }
        }

        return blocks;
    }

    List<GridElement> GetSuitableElements(PELNEZAExpansions.ExpansionBlock block)
    {
        List<GridElement> goodElements = new List<GridElement>();

        // The loops cover the block's rectangle from Origin up to, but not including, Origin plus
        // Size on each axis.
        for (int u = block.Origin.u; u < block.Origin.u + block.Size.u; u++)
        {
            //cycle through all the elements in the current block
            for (int v = block.Origin.v; v < block.Origin.v + block.Size.v; v++)
            {
                GridElement element = grid[u, v];

                //check the surface type of the element
                foreach (PELNEZAEnums.SurfaceType surface in animalAllowedTiles.elementTypes)
                {
                    if (element.Type == (int)surface)
                    {
                        goodElements.Add(element);
                    }
                }
            }
        }

        return goodElements;
    }
}

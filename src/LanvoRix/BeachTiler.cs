/*
 * At Start, clones this sprite-bearing object tilesX − 1 times along a diagonal, 580 units across
 * and 290 down per step, then parents each clone under the original. Each clone loses either all
 * its MonoBehaviours or only its copy of this component, depending on doNotCopyScripts. Validation
 * throws before any cloning if tilesX is below 1 or there is no sprite.
 */
using System;
using System.Collections;
using UnityEngine;
namespace LanvoRix
{
    public class BeachTiler : MonoBehaviour
    {
        public int tilesX = 1;

        public bool reverseX = false;
        public bool reverseY = false;

        public bool doNotCopyScripts = true;

        void Start()
        {
            if (tilesX < 1)
                throw new ArgumentException("Number of tiles must be at least 1", tilesX < 1 ? "tilesX" : "tilesY");

            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (renderer == null)
                throw new InvalidOperationException("Can't tile this game object because it has no SpriteRenderer.");

            Sprite sprite = renderer.sprite;
            if (sprite == null)
                throw new InvalidOperationException("Can't tile this game object because its SpriteRenderer has no sprite.");

            GameObject source = gameObject;
            string objectName = source.name;
            // Index of this component among the object's components, which is used to find the
            // clone's copy of this tiler at the same position.
            int myId = Array.IndexOf(GetComponents<Component>(), this);

            var tiles = new ArrayList();

            Vector3 startPosition = source.transform.position;

            float scaleX = 580;
            if (reverseX)
                scaleX = -scaleX;

            for (int x = 0; x < tilesX; x++)
            {
                // Index 0 is the original object itself, so tilesX = 1 produces no clones.
                if (x == 0)
                    continue;

                // Example: x = 2 places the clone at start + (1160, −580), or (−1160, −580) with
                // reverseX.
                var position = new Vector3(startPosition.x + scaleX * x, startPosition.y - 290 * x, startPosition.z);

                GameObject newTile = Instantiate(source, position, Quaternion.identity);

                if (doNotCopyScripts)
                {
                    //Remove monobehaviours
                    foreach (var mb in newTile.GetComponents<MonoBehaviour>())
                    {
                        Destroy(mb);
                    }
                }
                else
                {
                    Destroy(newTile.GetComponents<Component>()[myId]);
                }

                newTile.name = objectName + " (" + x + ")";

                tiles.Add(newTile);
            }

            // Parenting waits until every clone exists, because Instantiate(source) copies
            // source's children and would otherwise duplicate earlier tiles into later ones.
            foreach (GameObject tile in tiles)
            {
                tile.transform.parent = source.transform;
            }
        }


    }
}

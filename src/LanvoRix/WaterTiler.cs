// WaterTiler.cs - Create copies of the attached object in 2D space
// 
// This script should be attached to a prefab of the water tile, that coincidentally also serves as the base water tile.

// The following variables can be configured from within the Editor:
// - reverseX			: Mirrors the object horizontaly
// - reverseY			: Mirrors the object verticaly
// - tilesX				: How many objects should be placed horizontaly, including the one the script is attached to.
// - tilesY				: How many objects should be placed, including the one the script is attached to.

using UnityEngine;

namespace LanvoRix
{

public class WaterTiler : MonoBehaviour {
	
	public bool reverseX = false;
	public bool reverseY = false;
	
	public int tilesX = 1;
	public int tilesY = 1;
	
	public bool doNotCopyScripts = true;
	
	private void Start() {
		
		// Bad settings throw here before any clone exists, so a failed Start leaves only the base
		// tile.
		if (tilesX < 1 || tilesY < 1)
			throw new System.ArgumentException("Number of tiles must be at least 1", (tilesX < 1 ? "tilesX" : "tilesY"));
		
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		
		if (spriteRenderer == null)
			throw new System.InvalidOperationException("Can't tile this game object because it has no SpriteRenderer.");
		
		Sprite sprite = spriteRenderer.sprite;
		
		if (sprite == null)
			throw new System.InvalidOperationException("Can't tile this game object because its SpriteRenderer has no sprite.");
		
		GameObject parent = this.gameObject;	// This is the object to which this script is attached
		string name = parent.name;				// store the name of the attached object
		
		// Find out my own component Id so it doesn't copy this script
		int selfComponentID = System.Array.IndexOf(this.GetComponents<Component>(), this);
		
		// Prepare pivot point
		Vector3 parentPos = parent.transform.position;
		
		// Loop from top-left to right-bottom
		
		System.Collections.ArrayList clones = new System.Collections.ArrayList();
		
		float scaleX = 580; //TRUST THIS NUMBER, DONT CHANGE!
		if (reverseX)
			scaleX = -scaleX;
		
		float scaleY = 580;//TRUST THIS NUMBER, DONT CHANGE!
		if (reverseY)
			scaleY = -scaleY;
		
		
		// Each column is shifted right by scaleX and down by 279 per column. For example, tile (2,
		// 1) lands at x + 1160, y + 580 - 558 = y + 22 from the base.
		for (int y = 0; y < tilesY; ++y) {
			for (int x = 0; x < tilesX; ++x) {
				
				// Skip base
				if (y == 0 && x == 0) continue;

					// Integer division, so column x starts at row x / 2. For x = 4, rows 0 and 1
					// are skipped. Columns with x / 2 >= tilesY get no tiles.
					if(y < x / 2) continue;
				
				// Create clone
				GameObject clone = Object.Instantiate(parent, 
					                  new Vector3(parentPos.x + (x * scaleX), parentPos.y + (y * scaleY) - 279 * x, parentPos.z), 
					                  Quaternion.identity);
				
				// Removing every MonoBehaviour also removes this script, so no clone tiles again.
				// The other branch removes only this script and keeps the rest.
				if(doNotCopyScripts){
					MonoBehaviour[] scripts = clone.GetComponents<MonoBehaviour>();
					foreach(MonoBehaviour sc in scripts){
						Destroy(sc);
					}
				}else{
					// Destroy this script on the clone, since it only has to be run once.
					GameObject.Destroy(clone.GetComponents<Component>()[selfComponentID]);
				}
				
				// Give clone a suitable name
				clone.name = name + " (" + x + ", " + y + ")";
				
				// And be done with it
				clones.Add(clone);
			}
		}
		
		// Parent everything, so the hierarchies aren't cluttered
		foreach (GameObject clone in clones) {
			// Parenting happens after the loop because Instantiate(parent) also copies children.
			// Parenting inside the loop would duplicate earlier clones into every later one.
			clone.transform.parent = parent.transform;
		}
	}
}
}

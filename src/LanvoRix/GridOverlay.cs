/*
 * Draws a per-cell color overlay over an isometric grid as one diamond quad. Its material combines
 * a tile texture with a colors texture that has one pixel per grid cell. The colors texture is
 * created in Awake or on the first GetColor/SetColor call, and Start builds a child object with
 * the mesh and material. SetColor only writes a pixel and flags a change. LateUpdate then uploads
 * all pending changes at most once per frame.
 */
using IXBERO.Core;
using UnityEngine;

namespace LanvoRix
{
	public class GridOverlay : MonoBehaviour
	{
		public Texture2D tileTexture;
		public IsometricGrid grid;
		
		protected GameObject overlayObject;

		protected Texture2D overlayColorsTexture;
		protected bool overlayColorsChanged;
		
		protected MeshFilter overlayMeshFilter;
		protected MeshRenderer overlayMeshRenderer;
		protected Mesh overlayMesh;

		protected Shader overlayShader;
		protected Material overlayMaterial;

		private static Color transparentColor = new Color(0, 0, 0, 0);
		public static Color TransparentColor
		{
			get { return transparentColor; }
		}

		#region Lifecycle

		protected virtual void Awake()
		{
			// Created early so cells can set colors before Start runs. Without a grid this logs an
			// error and the texture stays null.
			InitializeColorsTexture();
		}

		protected virtual void Start()
		{
			// Without a grid, no overlay object, mesh or material is built, so nothing is drawn.
			if(grid == null)
			{
				return;
			}

			overlayObject = new GameObject("Overlay");
			overlayObject.transform.parent = transform;
			overlayObject.transform.localPosition = new Vector3();

			overlayMeshFilter = overlayObject.AddComponent<MeshFilter>();
			overlayMeshRenderer = overlayObject.AddComponent<MeshRenderer>();

			overlayMesh = CreateMesh(grid);
			overlayMeshFilter.sharedMesh = overlayMesh;

			overlayShader = CreateShader();
			overlayMaterial = CreateMaterial(overlayShader, grid, tileTexture, overlayColorsTexture);
			overlayMeshRenderer.material = overlayMaterial;
			overlayMeshRenderer.receiveShadows = false;
			overlayMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}

		protected virtual void LateUpdate()
		{
			if(overlayColorsChanged)
			{
				// Uploads the batched SetPixel writes without generating mipmaps and keeps the
				// texture readable for GetPixel.
				overlayColorsTexture.Apply(false, false);
				overlayColorsChanged = false;
			}
		}

		#endregion

		#region Public functions

		public Color GetColor(GridIndex index)
		{
			if(overlayColorsTexture == null && !InitializeColorsTexture())
			{
				return transparentColor;
			}
		
			// Pixel (u, v) holds the color of the cell with that index.
			return overlayColorsTexture.GetPixel(index.u, index.v);
		}
		
		public void SetColor(GridIndex index, Color color)
		{
			if(overlayColorsTexture == null && !InitializeColorsTexture())
			{
				return;
			}
		
			overlayColorsTexture.SetPixel(index.u, index.v, color);
            // The upload is deferred to LateUpdate, so many SetColor calls in one frame cost a
            // single Apply.
            overlayColorsChanged = true;
		}

		#endregion
		
		#region Protected functions

		protected virtual Texture2D CreateColorsTexture(IsometricGrid grid)
		{
			// One pixel per cell. Point filtering stops neighboring cell colors from blending when
			// sampled.
			Texture2D colorsTexture = new Texture2D(grid.Size.u, grid.Size.v, TextureFormat.ARGB32, false);
			colorsTexture.filterMode = FilterMode.Point;
			
			var gridSize = grid.Size;
			for(int v = 0; v < gridSize.v; v++)
			{
				for(int u = 0; u < gridSize.u; u++)
				{
					colorsTexture.SetPixel(u, v, TransparentColor);
				}
			}
			
			colorsTexture.Apply(false, false);
			return colorsTexture;
		}
		
		protected virtual Mesh CreateMesh(IsometricGrid grid)
		{
			Mesh mesh = new Mesh();
			
			Vector3[] vertices = new Vector3[4];
			// Diamond corners in local space: the top of cell (0,0) at the origin, then the end of
			// the u edge, the far corner, and the end of the v edge. With Size (4,2) and
			// elementSize (2,1) these are (0,0), (4,-2), (2,-3) and (-2,-1).
			vertices[0] = new Vector3(0, 0, 0);
			vertices[1] = new Vector3(grid.Size.u * (grid.elementSize.x / 2), -grid.Size.u * (grid.elementSize.y / 2), 0);
			vertices[2] = new Vector3((grid.Size.u - grid.Size.v) * (grid.elementSize.x / 2), -(grid.Size.u + grid.Size.v) * (grid.elementSize.y / 2), 0);
			vertices[3] = new Vector3(-grid.Size.v * (grid.elementSize.x / 2), -grid.Size.v * (grid.elementSize.y / 2), 0);

			Vector2[] uvs = new Vector2[4];
			// UV x follows the grid's u edge and UV y its v edge, matching the colors texture
			// layout of width u and height v.
			uvs[0] = new Vector2(0, 0);
			uvs[1] = new Vector2(1, 0);
			uvs[2] = new Vector2(1, 1);
			uvs[3] = new Vector2(0, 1);
			
			int[] triangles = new int[6];
			// Two triangles, 0-1-2 and 2-3-0, cover the whole diamond.
			triangles[0] = 0;
			triangles[1] = 1;
			triangles[2] = 2;
			triangles[3] = 2;
			triangles[4] = 3;
			triangles[5] = 0;

			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();

			return mesh;
		}
		
		protected virtual Shader CreateShader()
		{
			// Looked up by name at runtime, so the shader must be included in the build.
			return Shader.Find("Engine/GridOverlay");
		}

		protected virtual Material CreateMaterial(Shader shader, IsometricGrid grid, Texture2D tileTexture, Texture2D colorsTexture)
		{
			Material material = new Material(shader);
			material.mainTexture = tileTexture;
			material.SetTexture("_ColorsTex", colorsTexture);
			material.SetFloat("_GridU", grid.Size.u);
			material.SetFloat("_GridV", grid.Size.v);

			return material;
		}

		#endregion

		#region Private functions

		private bool InitializeColorsTexture()
		{
			// Creates the texture only once; later calls return true without doing anything. It
			// returns false only when no grid is assigned.
			if(overlayColorsTexture == null)
			{
				if(grid == null)
				{
					Debug.LogError("GridOverlay could not find an attached Grid.");
					return false;
				}
			
				overlayColorsTexture = CreateColorsTexture(grid);
			}

			return true;
		}

		#endregion
	}
}

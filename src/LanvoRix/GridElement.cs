/*
 * One cell of an isometric grid, holding its index, type, overlay color, tile and unlock flag. On
 * construction it computes its screen origin and checks which of its four corners lie inside the
 * island bounds. Setting Color forwards the change to the grid's overlay.
 */
using System;
using IXBERO.Core;
using UnityEngine;

namespace LanvoRix
{
	public class GridElement
	{
		private GridIndex index;
		private int type;
		private Color color;
		private GridTile tile;
		private bool unlocked;

		private IsometricGrid grid;
		private Vector2 origin;

		private bool topVisible;
		private bool leftVisible;
		private bool rightVisible;
		private bool bottomVisible;
		
		public GridElement (IsometricGrid grid, GridIndex index, int type)
		{
			this.grid = grid;
			this.index = index;
			this.type = type;
			this.color = GridOverlay.TransparentColor;
			this.tile = null;
			this.unlocked = false;
			
			// Isometric projection: with elementSize (2,1) and index (3,1), x = (3-1)*2/2 = 2 and
			// y = (3+1)*1/-2 - 1 = -3. The extra -elementSize.y makes origin the bottom corner of
			// the cell, which CalculateVisibility relies on.
			origin = new Vector2((index.u - index.v) * grid.elementSize.x / 2, (index.u + index.v) * grid.elementSize.y / -2 - grid.elementSize.y);
			CalculateVisibility();
		}

		public GridIndex Index
		{
			get { return index; }
		}

		public int Type
		{
			get { return type; }
		}

		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				// Equal colors are skipped so the overlay texture is not flagged for an upload
				// without a change.
				if(!color.Equals(value))
				{
					color = value;
					if(Grid != null && Grid.Overlay != null)
					{
						Grid.Overlay.SetColor(index, color);
					}
				}
			}
		}

		public GridTile Tile
		{
			get { return tile; }
			set { tile = value; }
		}

		public IsometricGrid Grid
		{
			get { return grid; }
		}

		public Vector2 Origin
		{
			get { return origin; }
		}

		public bool Unlocked
		{
			get { return unlocked; }
			set { unlocked = value; }
		}

		/// <summary>
		/// True if any corner lies on the island; IsFullyVisible below needs all four.
		/// </summary>
		public bool IsVisible
		{
			get { return bottomVisible || leftVisible || rightVisible || topVisible; }
		}

		public bool IsFullyVisible
		{
			get { return bottomVisible && leftVisible && rightVisible && topVisible; }
		}

		#region Private functions

		/// <summary>
		/// Called from the constructor, so grid.island must already be set by then. It tests the
		/// diamond's corners: origin is the bottom, half a cell up and half a cell sideways are the
		/// left and right, and a full cell up is the top.
		/// </summary>
		private void CalculateVisibility()
		{
			Bounds islandBounds = grid.island.islandBounds;
			Vector2 elementSize = Grid.elementSize;

			Vector3 position = grid.transform.position + (Vector3)origin;

			bottomVisible = islandBounds.Contains(position);

			leftVisible = islandBounds.Contains(new Vector3(position.x - elementSize.x / 2, position.y + elementSize.y / 2));
			rightVisible = islandBounds.Contains(new Vector3(position.x + elementSize.x / 2, position.y + elementSize.y / 2));

			topVisible = islandBounds.Contains(new Vector3(position.x, position.y + elementSize.y));
		}

		#endregion
	}
}

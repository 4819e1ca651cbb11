/*
 * Editor helper that, when selected with showGrid on and a texture assigned, draws a grey wire
 * cell for every map tile and a white box outlining gridSize; currentTileBrush returns the
 * spriteReferences entry at tileID.
 */
using System;
using UnityEngine;

public class TileMap : MonoBehaviour
{
	public Texture2D texture2D;

	public UnityEngine.Object[] spriteReferences;

	public int tileID;

	public GameObject tiles;

	public Material floorMaterial;

	public Material wallMaterial;

	public bool showGrid;

	public Vector2 mapSize = new Vector2(20f, 10f);

	public Vector2 tileSize;

	public Vector2 gridSize;

	public int pixelsToUnits = 100;

	public float floorLayer = 1f;

	public float wallLayer = -1f;

	/// <summary>
	/// Uses "as", so an entry that is not a Sprite yields null rather than throwing.
	/// </summary>
	public Sprite currentTileBrush
	{
		get
		{
			return this.spriteReferences[this.tileID] as Sprite;
		}
	}

	private void OnDrawGizmosSelected()
	{
		if (this.showGrid)
		{
			Vector3 position = base.transform.position;
			if (this.texture2D != null)
			{
				Gizmos.color = Color.gray;
				int row = 0;
				float columns = this.mapSize.x;
				float totalTiles = this.mapSize.x * this.mapSize.y;
				// Tile size in world units is pixels divided by pixelsToUnits, e.g. a 32-pixel
				// tile at 100 gives 0.32.
				Vector3 tileExtent = new Vector3(this.tileSize.x / this.pixelsToUnits, this.tileSize.y / this.pixelsToUnits);
				Vector2 halfTile = new Vector2(tileExtent.x / 2f, tileExtent.y / 2f);
				// Cells run left to right from the transform and rows go downward; with mapSize 20
				// by 10 there are 200 cells, and cell 19, the last column, bumps the row.
				for (int i = 0; i < totalTiles; i++)
				{
					float column = i % columns;
					float tileX = column * tileExtent.x + halfTile.x + position.x;
					float tileY = -(row * tileExtent.y) - halfTile.y + position.y;
					Gizmos.DrawWireCube(new Vector2(tileX, tileY), tileExtent);
					if (column == columns - 1f)
					{
						row++;
					}
				}
				Gizmos.color = Color.white;
				// Halving gridSize puts the outline's top-left corner at the transform position.
				float gridX = position.x + this.gridSize.x / 2f;
				float gridY = position.y - this.gridSize.y / 2f;
				Gizmos.DrawWireCube(new Vector2(gridX, gridY), this.gridSize);
			}
		}
	}
}

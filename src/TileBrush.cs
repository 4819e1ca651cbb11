/*
 * Holds a tile id and grid position for a brush whose sprite can be swapped, and draws its
 * brushSize as a red wire box when selected.
 */
using UnityEngine;

public class TileBrush : MonoBehaviour
{
	public int tileID;

	public SpriteRenderer renderer2D;

	public int x;

	public int y;

	public Vector2 brushSize = Vector2.zero;

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(base.transform.position, this.brushSize);
	}

	public void UpdateBrush(Sprite sprite)
	{
		this.renderer2D.sprite = sprite;
	}
}

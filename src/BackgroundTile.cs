/*
 * Picks a tile's sprite from which of its four neighbour slots are filled: every AddNeighbour
 * stores the tile and recomputes a four-bit ID, and SetSprite later indexes autoTileSprites with
 * that ID.
 */
using UnityEngine;
using System;

public class BackgroundTile : MonoBehaviour
{
    public int x;
    public int y;
    public int autoTileID;
    public Sprite[] autoTileSprites;

    private SpriteRenderer spriteRenderer;
    public BackgroundTile[] neighbours = new BackgroundTile[4];

    void Awake ()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void AddNeighbour(Sides side, BackgroundTile tile)
    {
        // The Sides value cast to int is the slot, so it has to fall within 0 to 3 for this
        // four-slot array.
        neighbours[(int)side] = tile;
        CalculateAutoTileID();
    }

    void CalculateAutoTileID ()
    {
        System.Text.StringBuilder autoTileIDStringBuilder = new System.Text.StringBuilder();

        foreach (BackgroundTile tile in neighbours)
        {
            if (tile == null)
            {
                autoTileIDStringBuilder.Append("0");
            }
            else
            {
                autoTileIDStringBuilder.Append("1");
            }
        }

        // Slot 0 becomes the highest bit: neighbours in slots 0, 2 and 3 give 1011, which is 11,
        // so IDs run from 0 to 15 and autoTileSprites needs 16 entries to cover every case.
        autoTileID = System.Convert.ToInt32(autoTileIDStringBuilder.ToString(), 2);
    }

    public void SetSprite()
    {
        spriteRenderer.sprite = autoTileSprites[autoTileID];
    }
}

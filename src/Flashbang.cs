/*
 * Blinds players once and plays a flash. At Start, DoExplosion casts a circle of radius
 * explosionRange, calls DoFlashBang on each Player-tagged collider, then steps through the sprites
 * once at fps seconds each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Flasbang object.
// Every player with a range will be temporarily blinded.
public class Flashbang : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Sprite[] sprites;
    public float fps = .05f;
    public float explosionRange = 5f;
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(DoExplosion());
    }


    IEnumerator DoExplosion()
    {
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, explosionRange, Vector2.right, 0f);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.tag == "Player")
            {
                hits[i].collider.gameObject.GetComponent<PlayerInput>().DoFlashBang();
            }
        }
        for (int i = 0; i < sprites.Length; i++)
        {
            spriteRenderer.sprite = sprites[i];
            yield return new WaitForSeconds(fps);
        }
        // Clearing the sprite leaves nothing visible after the last frame, though the object
        // itself stays.
        spriteRenderer.sprite = null;
    }
}

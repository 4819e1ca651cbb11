/*
 * Runs the capture flag. On Awake it becomes the off-screen marker's target and switches off every
 * portal's marker. It then cycles its sprites every 0.05 s. A player who touches it takes it: the
 * player's hasFlag is set and the flag destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Main Flag Object
// The flag object used in flag capture map
[RequireComponent(typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(SpriteRenderer))]
public class Flag : MonoBehaviour
{
    public Sprite[] flagSprites;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        FindObjectOfType<OffScreenTargettter>().target = transform;
        FlagPortal[] fp = FindObjectsOfType<FlagPortal>();
        for (int i = 0; i < fp.Length; i++)
        {
            fp[i].SwitchOffTargetter();
        }
    }

    void Start()
    {

        StartCoroutine(AnimateSprites());
    }

    IEnumerator AnimateSprites()
    {
        while (true)
        {
            for (int i = 0; i < flagSprites.Length; i++)
            {
                spriteRenderer.sprite = flagSprites[i];
                yield return new WaitForSeconds(.05f);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Player>().hasFlag = true;
            Destroy(this.gameObject);
        }
    }

    public void Respawn()
    {
        // The flag moves to the flagSpawnPoint of whichever Player FindObjectOfType returns first.
        this.transform.position = FindObjectOfType<Player>().flagSpawnPoint;
    }
}

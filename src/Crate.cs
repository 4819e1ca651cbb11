/*
 * Breakable crate that counts down hit points from TakeDamage, flashing white on each hit, and
 * kills a player it lands on. A coroutine started in Start polls until hit points reach zero, then
 * spawns debris and an item, strips the collider and rigidbody, hides the sprite and destroys the
 * object only once the break sound ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crate : MonoBehaviour {

    public int hitPoints = 3;

    private Material spriteNormal;
    private Material spriteWhite;
    private SpriteRenderer spriteRenderer;

    private AudioSource aSource;

    public AudioClip breakSound;
    public AudioClip hitSound;

    public GameObject breakParticle;

    private IEnumerator hitSprite;

    public GameObject[] itemsToSpawn;

    private Rigidbody2D rb;

    private Vector3 prevPos;
    private float yDistance;

    public bool fixedItem;

    private PersistentGameManager gameManager;
    private StatsManager statsManager;

    public bool isSuperVersion;

	void Awake () {

        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        statsManager = FindObjectOfType<StatsManager>();

        spriteNormal = Resources.Load("Prefabs/Sprite_Normal") as Material;
        spriteWhite = Resources.Load("Prefabs/Sprite_White") as Material;

        aSource = GetComponent<AudioSource>();

        gameManager = FindObjectOfType<PersistentGameManager>();
	}

    // Use this for initialization
    void Start () {

        StartCoroutine(CheckForDamage());
	}
	
	// Update is called once per frame
	void Update () {

        // Frame-to-frame vertical displacement; a negative value means the crate moved down since
        // the previous Update.
        yDistance = transform.position.y - prevPos.y;
        prevPos = transform.position;

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Player")
        {
            // A player dies only when both hold: rigidbody vertical velocity above 1 and a
            // downward move during the last frame.
            if(rb.velocity.y > 1 && yDistance < 0)
            {
                collision.gameObject.GetComponent<Player>().Die(false);
                statsManager.saveData.numberOfEnvironmentKills++;
            }
        }
    }


    public void TakeDamage(int hits)
    {
        hitPoints -= hits;
        aSource.PlayOneShot(hitSound);  
        
        if(hitSprite != null)
        {
            // Stopping an earlier flash first leaves only one coroutine switching the material,
            // and the new flash restores the normal material 0.05 s later.
            StopCoroutine(hitSprite);
        }
        
        hitSprite = FlashWhite();
        StartCoroutine(hitSprite);
    }

    IEnumerator FlashWhite()
    {
        spriteRenderer.material = spriteWhite;
        yield return new WaitForSeconds(0.05f);
        spriteRenderer.material = spriteNormal;
    }

    private void SpawnItem()
    {
        if (fixedItem)
        {
            // Random.Range with integers excludes the upper bound, giving an index from 0 to
            // Length - 1, so the array must not be empty.
            Instantiate(itemsToSpawn[Random.Range(0, itemsToSpawn.Length)], transform.position, Quaternion.identity);
        }
        else
        {
            if (!isSuperVersion)
            {
                Instantiate(gameManager.GetRandomWeapon(false), transform.position, Quaternion.identity);
            }
            else
            {
                Instantiate(gameManager.GetRandomWeapon(true), transform.position, Quaternion.identity);
            }
        }

      
    }

    IEnumerator CheckForDamage()
    {

        // Hit points can drop below zero from a large hit; any value at or under zero ends the
        // wait.
        while (hitPoints > 0)
        {
            yield return null;
        }
        
        GameObject debris = Instantiate(breakParticle, transform.position, Quaternion.identity);
        Destroy(debris, 10f);
        aSource.PlayOneShot(breakSound);

        Destroy(GetComponent<BoxCollider2D>());
        Destroy(GetComponent<Rigidbody2D>());

        spriteRenderer.sprite = null;

        SpawnItem();

        // The object stays alive, invisible and without physics, until the break sound finishes,
        // so the AudioSource is not cut off.
        while (aSource.isPlaying)
        {
            yield return null;
        }

        Destroy(gameObject);
    }

    
}

/*
 * Makes a pickup that bobs in place and removes itself if the save already marks its id collected.
 * On player contact it records the id, may unlock an achievement, then destroys itself a frame
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Collectable : MonoBehaviour{

    public string id;
    public bool triggerAchievement;
    public SteamIntegration.Achievements achievementUnlock;
    private Vector3 startPos;

	// Use this for initialization
	void Start () {

        if (FindObjectOfType<CollectableManager>().CheckCollectable(id) == true)
        {
            Destroy(gameObject);
        }  

        startPos = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
    }
	
	// Update is called once per frame
	void FixedUpdate () {

        // PingPong of Time.time * 0.1 over a length of 0.1 rises 0.1 units in one second and falls
        // back in the next, above a base already raised 0.1 from the spawn point.
        transform.position = new Vector3(startPos.x, startPos.y + Mathf.PingPong(Time.time * 0.1f, 0.1f), transform.position.z);
        
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            Collect();
        }
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            Collect();            
        }
    }

   

    public void Collect()
    {
        FindObjectOfType<CollectableManager>().SetCollected(id);

        if (triggerAchievement)
        {
            FindObjectOfType<SteamIntegration>().UnlockAchievement(achievementUnlock);
        }

        StartCoroutine(DoVisualFeedback());
    }

    IEnumerator DoVisualFeedback()
    {
        yield return null;
        Destroy(gameObject);
    }


}

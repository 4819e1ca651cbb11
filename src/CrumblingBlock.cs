/*
 * Platform that shrinks through a series of sprite and collider stages while a player touches it,
 * and vanishes after the last. Entering the trigger crumbles one stage at once. While contact
 * lasts, a looping coroutine crumbles another stage every crumbleRate seconds, and ResetBlock
 * restores the first stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrumblingBlock : MonoBehaviour {

    [System.Serializable]
    public class BlockStage
    {
        public Sprite sprite;
        public Vector2 colliderOffset;
        public Vector2 colliderSize;
    }

    public float crumbleRate = 0.2f;
 

    public BlockStage[] stages;
    public int currentStage;

    public ParticleSystem crumbleParticles;

    public bool playerTouching;

    private BoxCollider2D col;
    private SpriteRenderer rend;


    void Start()
    {
        col = GetComponent<BoxCollider2D>();
        rend = GetComponent<SpriteRenderer>();
         
        ResetBlock();
        StartCoroutine(CheckPlayerTouching());
    }


    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            DoCrumble();
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            playerTouching = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            playerTouching = false;
        }
    }

void DoCrumble()
    {
        currentStage += 1;

        // Example with 3 stages: stage indices 1 and 2 swap sprite and collider, while reaching 3
        // exceeds the last index and disables the block.
        if (currentStage <= stages.Length - 1)
        {
            rend.sprite = stages[currentStage].sprite;
            col.size = stages[currentStage].colliderSize;
            col.offset = stages[currentStage].colliderOffset;

            SpawnParticle();
        }
        else
        {
            SpawnParticle();
            DisableBlock();

            crumbleParticles.gameObject.SetActive(false);
        }
    }

    IEnumerator CheckPlayerTouching()
    {
        while (true)
        {
            if (playerTouching)
            {
                // Contact is checked again after the wait, so a player who leaves within
                // crumbleRate stops further crumbling.
                yield return new WaitForSeconds(crumbleRate);           

                if (playerTouching)
                {
                    DoCrumble();                  
                }                
            }
            yield return null;
        }
    }

    public void ResetBlock()
    {
        currentStage = 0;

        rend.enabled = true;
        col.enabled = true;

        // Requires at least one stage; stage 0 is the intact block.
        rend.sprite = stages[currentStage].sprite;
        col.size = stages[currentStage].colliderSize;
        col.offset = stages[currentStage].colliderOffset;

        crumbleParticles.gameObject.SetActive(true);
    }

    public void DisableBlock()
    {
        rend.enabled = false;
        col.enabled = false;

        crumbleParticles.gameObject.SetActive(false);
    }

    public void ImmediateDestroy()
    {
        // Setting the stage to Length means the increment in DoCrumble lands past the last index,
        // taking the disable path at once.
        currentStage = stages.Length;
        DoCrumble();
    }

    private void SpawnParticle()
    {
        crumbleParticles.Play();
    }



}

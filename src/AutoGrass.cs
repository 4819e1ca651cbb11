/*
 * Gives a grass decoration a random sprite from the Grass folder of the current environment's
 * tileset, after shifting it up by offset, all once in Start.
 */
using UnityEngine;

public class AutoGrass : MonoBehaviour
{
    PersistentGameManager gameManager;
    SpriteRenderer spriteRenderer;
    Sprite[] sprites;

    public float offset = 0.5f;


    void Start ()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        transform.position = new Vector3(transform.position.x, transform.position.y + offset, transform.position.z);

        for (int i = 0; i < gameManager.environments.Length; i ++)
        {
            if (gameManager.environments[i].type == gameManager.environment)
            {
                // If several environment entries match the current environment, the folder of the
                // last one is the one used.
                sprites = Resources.LoadAll<Sprite>("Art/Tilesets/" + gameManager.environments[i].folderName + "/Grass");
            }
        }
        
        // Integer Random.Range excludes its upper bound, so with 4 loaded sprites the index is 0
        // to 3.
        spriteRenderer.sprite = sprites[Random.Range(0, sprites.Length)];
    }
}

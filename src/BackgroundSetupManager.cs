/*
 * Styles the layered background for the current environment. SetupSprites looks up the game
 * manager and water itself, copies the matching environment's tints onto the background material,
 * the camera's clear colour and the water, then gives every renderer in the sky, far, middle and
 * near arrays its layer's sprite, material and vertical shift. Everything happens in that one
 * call.
 */
using UnityEngine;

public class BackgroundSetupManager : MonoBehaviour
{
    [Header("Renderer Setup")]
    public SpriteRenderer[] sky;
    public SpriteRenderer[] far;
    public SpriteRenderer[] middle;
    public SpriteRenderer[] near;

    [Header("Sprite Setup")]
    public Sprite spriteSky;
    public Sprite spriteFar;
    public Sprite spriteMiddle;
    public Sprite spriteNear;

    public Material backgroundMat;
    public Material cloudMat;

    PersistentGameManager gameManager;
    ZippyWater2D waterScript;

    /// <summary>
    /// Each offset is added to the renderer's current y, so the default -13 moves it 13 units down
    /// every time SetupSprites runs.
    /// </summary>
    public float offsetSky = -13f;
    public float offsetFar = -13f;
    public float offsetMiddle = -13f;
    public float offsetNear = -13f;


    public void SetupSprites(Sprite _sky, Sprite _far, Sprite _middle, Sprite _near)
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        waterScript = FindObjectOfType<ZippyWater2D>();

        spriteSky = _sky;
        spriteFar = _far;
        spriteMiddle = _middle;
        spriteNear = _near;

        for (int i = 0; i < gameManager.environments.Length; i++)
        {
            if(gameManager.environments[i].type == gameManager.environment)
            {
                // The tint goes on the shared backgroundMat, so it reaches every renderer using
                // it, which includes the far, middle and near layers assigned below.
                backgroundMat.color = gameManager.environments[i].backgroundTint;
                Camera.main.backgroundColor = gameManager.environments[i].skyColor;
                // Reading .material gives the water renderer its own material instance, so only
                // the water changes colour.
                waterScript.GetComponent<MeshRenderer>().material.color = gameManager.environments[i].waterColor;
            }
        }

        for (int i = 0; i < sky.Length; i++)
        {
            sky[i].sprite = spriteSky;
            sky[i].transform.position = new Vector3(sky[i].transform.position.x, sky[i].transform.position.y + offsetSky, sky[i].transform.position.z);
            // Sky renderers get cloudMat instead, so the background tint does not reach them.
            sky[i].material = cloudMat;
        }

        for (int i = 0; i < far.Length; i++)
        {
            far[i].sprite = spriteFar;
            far[i].transform.position = new Vector3(far[i].transform.position.x, far[i].transform.position.y + offsetFar, far[i].transform.position.z);
            far[i].material = backgroundMat;
        }

        for (int i = 0; i < middle.Length; i++)
        {
            middle[i].sprite = spriteMiddle;
            middle[i].transform.position = new Vector3(middle[i].transform.position.x, middle[i].transform.position.y + offsetMiddle, middle[i].transform.position.z);
            middle[i].material = backgroundMat;
        }

        for (int i = 0; i < near.Length; i++)
        {
            near[i].sprite = spriteNear;
            near[i].transform.position = new Vector3(near[i].transform.position.x, near[i].transform.position.y + offsetNear, near[i].transform.position.z);
            near[i].material = backgroundMat;
        }
    }
}

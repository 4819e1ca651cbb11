/*
 * Turns on the weather particle object that matches the current environment and turns off the
 * others. At start it looks up the environment entry in PersistentGameManager whose type matches
 * the chosen environment and takes its particle setting. For heat haze it then keeps that effect
 * at the height of the second parallax layer every frame.
 */
using UnityEngine;

public class LevelParticleManager : MonoBehaviour
{
    public GameObject snowParticles;
    public GameObject rainParticles;
    public GameObject heathazeParticles;
    public GameObject fogParticles;
    public GameObject cloudParticles;

    PersistentGameManager gameManager;

    /// <summary>
    /// Particle setting found in Start; Update reads it each frame.
    /// </summary>
    PersistentGameManager.EnvironmentParticle envPart;

    ParallaxWithZoom backdrops;

    void Start()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        backdrops = FindObjectOfType<ParallaxWithZoom>();

        // If several entries match, the last one wins; if none match, envPart keeps its default
        // value.
        for (int a = 0; a < gameManager.environments.Length; a++)
        {
            if (gameManager.environments[a].type == gameManager.environment)
            {
                envPart = gameManager.environments[a].particles;
            }
        }


        // Each listed case enables at most one object; None disables all five. Any other value
        // leaves them as set in the scene.
        switch(envPart)
        {
            case PersistentGameManager.EnvironmentParticle.None:

                rainParticles.SetActive(false);
                snowParticles.SetActive(false);
                heathazeParticles.SetActive(false);
                fogParticles.SetActive(false);
                cloudParticles.SetActive(false);
                break;
            case PersistentGameManager.EnvironmentParticle.Rain:

                rainParticles.SetActive(true);
                snowParticles.SetActive(false);
                heathazeParticles.SetActive(false);
                fogParticles.SetActive(false);
                cloudParticles.SetActive(false);
                break;
            case PersistentGameManager.EnvironmentParticle.Snow:

                rainParticles.SetActive(false);
                snowParticles.SetActive(true);
                heathazeParticles.SetActive(false);
                fogParticles.SetActive(false);
                cloudParticles.SetActive(false);

                break;
            case PersistentGameManager.EnvironmentParticle.HeatHaze:

                rainParticles.SetActive(false);
                snowParticles.SetActive(false);
                heathazeParticles.SetActive(true);
                fogParticles.SetActive(false);
                cloudParticles.SetActive(false);


                break;
            case PersistentGameManager.EnvironmentParticle.Fog:

                rainParticles.SetActive(false);
                snowParticles.SetActive(false);
                heathazeParticles.SetActive(false);
                fogParticles.SetActive(true);
                cloudParticles.SetActive(false);


                break;
            case PersistentGameManager.EnvironmentParticle.Clouds:

                rainParticles.SetActive(false);
                snowParticles.SetActive(false);
                heathazeParticles.SetActive(false);
                fogParticles.SetActive(false);
                cloudParticles.SetActive(true);

                break;
        }

    }


    void Update()
    {
        if(envPart == PersistentGameManager.EnvironmentParticle.HeatHaze)
        {
            // Only y follows the backdrop, so the haze tracks vertical parallax while keeping its
            // own x and z. This needs at least two entries in backdrops.objects.
            heathazeParticles.transform.position = new Vector3(heathazeParticles.transform.position.x, backdrops.objects[1].parallaxObject.transform.position.y, heathazeParticles.transform.position.z);
        }

    }
   
}

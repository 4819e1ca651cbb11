using UnityEngine;
using System.Collections;

    /// <summary>
    /// Animates the sprite on a GameObject to make a simple frame by frame animation
    /// </summary>
    public class SimpleSpriteAnimator : MonoBehaviour {

        /// <summary>
        /// the array of sprites to animate
        /// put all the sprites into an array start to finish in the animation order
        /// and they will be looped forever
        /// </summary>
        public Sprite[] sprites;
        SpriteRenderer spriteRenderer;

        /// <summary>
        /// Seconds each frame is shown
        /// </summary>
        public float fps = 0.05f; 

        /// <summary>
        /// pause the animation at the end before repeating
        /// </summary>
        public bool delay = false;
    public float delayTimer = 4f;

        IEnumerator animate;

        void OnEnable()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            DoAnimation();
        }

        /// <summary>
        /// call this to actually do the animation if you add sprites later
        /// or to start the animation after disabled
        /// or to restart after changing some var
        /// </summary>
        public void DoAnimation()
        {
            // Stops any running loop first, so repeated calls never leave two loops writing to the
            // same renderer.
            if (animate != null) StopCoroutine(animate);
            animate = AnimateSprites();
            StartCoroutine(animate);
        }


        IEnumerator AnimateSprites()
        {
            while (true)
            {
                // An empty sprites array makes this loop spin every frame without showing
                // anything.
                for (int j = 0; j < sprites.Length; j++)
                {
                    spriteRenderer.sprite = sprites[j];
                    yield return new WaitForSeconds(fps);
                }
                if (delay && sprites.Length > 0)
                {
                    //one last frame at the end before the delay
                    spriteRenderer.sprite = sprites[0];
                    // During the pause the first frame is shown, so the loop restarts from a
                    // matching image.
                    yield return new WaitForSeconds(delayTimer);
                }
                yield return null;
            }
        }
    }

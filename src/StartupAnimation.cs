/*
 * Plays the startup sprite animation, then a developer message shown only until the
 * DevMessageShown preference is set, then a disclaimer, and then loads level 1 through
 * LevelLoader. Update records whether any Rewired player pressed a button this frame, and the
 * coroutine reads that flag to move ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartupAnimation : MonoBehaviour
{
	public Sprite[] startAnimation;
	public GameObject tutorialScreen;
    public GameObject disclaimer;
    public GameObject devMessage;
	public float startDelay = 0.1f;

	LevelLoader levelLoader;
	SpriteRenderer spriteRenderer;

	bool buttonPressed;


	void Start ()
	{
        levelLoader = FindObjectOfType<LevelLoader>();
		spriteRenderer = GetComponent<SpriteRenderer>();
		StartCoroutine(DoAnimation());
	}

	void Update ()
	{
		// Cleared every frame, so the flag reflects only presses made on the current frame.
		buttonPressed = false;

		for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
		{
			if(Rewired.ReInput.players.GetPlayer(i).GetAnyButtonDown())
			{
				buttonPressed = true;
			}
		}
	}

	IEnumerator DoAnimation()
	{
		yield return new WaitForSeconds(startDelay);

		for(int i = 0; i<startAnimation.Length; i++)
		{
			spriteRenderer.sprite = startAnimation[i];
			yield return new WaitForSeconds(0.05f);
		}

        yield return new WaitForSeconds(3f);

        StartCoroutine(Continue());
	}

    IEnumerator Continue ()
    {
        spriteRenderer.sprite = null;

        if (PlayerPrefs.HasKey("DevMessageShown") == false)
        {
            devMessage.SetActive(true);
            // Presses during these 2 seconds are not seen, since the flag only holds the current
            // frame.
            yield return new WaitForSeconds(2f);

            while (buttonPressed == false)
            {
                yield return null;
            }

            devMessage.SetActive(false);
            PlayerPrefs.SetInt("DevMessageShown", 1);
        }

        disclaimer.SetActive(true);
        yield return new WaitForSeconds(1f);

        float timeStarted = Time.time;

        // The disclaimer stays for up to 6 more seconds, or until a button is pressed.
        while (Time.time < timeStarted + 6f)
        {
            if(buttonPressed)
            {
                break;
            }

            yield return null;
        }

        disclaimer.SetActive(false);
        levelLoader.LoadLevel(1, false);
    }
}

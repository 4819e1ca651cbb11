/*
 * Shows a loading screen with a random message, then blinks a ready label once the level loader's
 * operation reports 0.9 progress. Each time the object is enabled, the state resets and the blink
 * coroutine restarts. ShowTutorialScreen can swap the message for a tutorial panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {
    public enum TutorialScreens
    {
        SinglePlayerChallenge,
        TurkeyHunt,
        ClassicDeathmatch,
        TeamDeathmatch,
        CaptureTheFlag
    }
    public Text mainText;
    public Text ready;

    bool isReady;

    public string[] loadingMessage;

    LevelLoader levelLoader;

    Coroutine flash;


    public GameObject tutorialSinglePlayerChallenge;

    void OnEnable()
    {
        levelLoader = FindObjectOfType<LevelLoader>();

        isReady = false;
        ready.gameObject.SetActive(false);


        // The int overload of Random.Range excludes its upper bound, so every message can be
        // picked; the array must not be empty.
        mainText.text = loadingMessage[Random.Range(0, loadingMessage.Length)];

        if (flash != null)
        {
            StopCoroutine(flash);
        }

        flash = StartCoroutine(flashText());
    }

    /// <summary>
    /// Only the single player challenge has a panel; other values just clear the main text.
    /// </summary>
    public void ShowTutorialScreen(TutorialScreens screen)
    {
        mainText.text = "";

        switch(screen)
        {
            case TutorialScreens.SinglePlayerChallenge:
                tutorialSinglePlayerChallenge.SetActive(true);

                break;
        }



    }

    /// <summary>
    /// First polls the load progress each frame until it reaches 0.9. It then toggles the ready
    /// label every 0.1 seconds, so it blinks five times a second until the object is disabled.
    /// </summary>
    IEnumerator flashText()
    {
        

        while(!isReady)
        {
            if (levelLoader.operation.progress >= 0.9f)
            {
                isReady = true;
            }
            yield return null;
        }

        while(true)
        {
            ready.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            ready.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }

        



    }
}

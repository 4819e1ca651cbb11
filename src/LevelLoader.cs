/*
 * Loads a scene in the background, publishing progress for display, and can hold the finished load
 * until a player presses a button. DontDestroyOnLoad keeps the loader, and so its coroutine, alive
 * across the scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class LevelLoader : MonoBehaviour
{
    public float progressRaw;
    public string progressText;
    public AsyncOperation operation;
    public bool loadingLevel;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public void LoadLevel(int sceneIndex, bool showLoadingScreen)
    {
        loadingLevel = true;
        StartCoroutine(StartLevelLoad(sceneIndex, showLoadingScreen)); 
    }

    IEnumerator StartLevelLoad(int sceneIndex, bool showLoadingScreen)
    {
        operation = SceneManager.LoadSceneAsync(sceneIndex);
        bool readyToStart = false;
        while (operation.progress < 0.9f)
        {
            operation.allowSceneActivation = false;
            // Unity stops reporting progress at 0.9 while activation is held back, so dividing by
            // 0.9 rescales it to 0–1; a raw 0.45 gives 0.5 and "50%".
            progressRaw = Mathf.Clamp01(operation.progress / 0.9f);
            progressText = (progressRaw *100) + "%";
            yield return null;
        }
        progressRaw = 1f;
        progressText = (progressRaw * 100) + "%";

        if (showLoadingScreen)
        {
            while (!readyToStart)
                    {
                // Each frame this polls player indices from 0 up to AllPlayers.Count - 2, and any
                // button down from one of them releases the scene.
                for (int i = 0; i < ReInput.players.AllPlayers.Count-1; i ++)
                {
                    if (ReInput.players.GetPlayer(i).GetAnyButtonDown())
                    {
                        readyToStart = true;  
                    }
                }

                yield return null;
            }
        }

        // Allowing activation lets Unity finish the load and switch scenes.
        operation.allowSceneActivation = true;
        loadingLevel = false;
    }
}

/*
 * Switches the camera between the current environment's normal post-processing profile and an
 * alert profile. While alerting, it also loops an alarm and pulses the alert vignette. Update
 * enforces the profile that matches the public currentState every frame. The SetPulse coroutine,
 * started once in Start, runs for the object's lifetime but only animates while that alert profile
 * is the active one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraAlertManager : MonoBehaviour
{
    PostProcessingProfile normal;
    public PostProcessingProfile alert;
    PostProcessingBehaviour camPostProcess;

    public AlertState currentState;

    AudioSource aSource;
    [Header("Audio Setup")]
    public AudioClip alarmSound;
    PersistentGameManager gameManager;

    [Header("Vignette Setup")]
    public float intensity = 0.45f;
    public float minSmooth = 0.2f;
    public float maxSmooth = 1f;
    public float transitionSpeed = 0.03f;
    public float volume = 1f;

    void Start()
    {
        aSource = GetComponent<AudioSource>();
        gameManager = FindObjectOfType<PersistentGameManager>();

        for (int i = 0; i < gameManager.environments.Length; i++)
        {
            if (gameManager.environments[i].type == gameManager.environment)
            {
                // The last environment entry matching the current environment supplies the normal
                // profile.
                normal = gameManager.environments[i].postprocess;
            }
        }

        camPostProcess = GetComponent<PostProcessingBehaviour>();
        StartCoroutine(SetPulse());
    }

    void Update()
    {
        if (currentState == AlertState.Normal && camPostProcess.profile != normal)
        {
            camPostProcess.profile = normal;
        }

        if (currentState == AlertState.Alert && camPostProcess.profile != alert)
        {
            camPostProcess.profile = alert;
        }
    }

    IEnumerator SetPulse ()
    {
        // The vignette settings are edited as a local copy and only take effect when assigned back
        // to the profile.
        var vignette = alert.vignette.settings;
        // The pulse begins at smoothness 0 at startup; later alert periods resume from wherever
        // the previous one stopped.
        vignette.smoothness = 0f;
        alert.vignette.settings = vignette;
        bool goingUp = true;

        while (true)
        {
            while (currentState == AlertState.Alert && camPostProcess.profile == alert)
            {
                // The alarm is replayed whenever the source goes quiet, so it repeats for as long
                // as the alert lasts.
                if(!aSource.isPlaying)
                {
                    aSource.PlayOneShot(alarmSound);
                }
                aSource.volume = volume;
                
                vignette.intensity = intensity;
                // Smoothness steps by transitionSpeed once per frame, so its speed follows frame
                // rate: from 0 at 0.03 it takes 34 frames to pass 1, then falls to about 0.2
                // before rising again.
                if (vignette.smoothness < maxSmooth && goingUp)
                {
                    vignette.smoothness += transitionSpeed;
                }
                else
                {
                    goingUp = false;
                }
                if (vignette.smoothness > minSmooth && goingUp == false)
                {
                    vignette.smoothness -= transitionSpeed;
                }
                else
                {
                    goingUp = true;
                }
                
                alert.vignette.settings = vignette; //takes effect after plays full loop , weird first pulse if direct send
                yield return null; //can't be wait for seconds because otherwise won't reset in time, shoot in editor to see weird offset
            }
            // Waits a frame between checks while the alert is not showing.
            yield return null;
        }
    }

    public enum AlertState
    {
        Normal,
        Alert
    }
}

/*
 * Runs the tutorial level. Start caches the level, input, gun, grenade and music objects, blocks
 * jumping, starts the weapon-lockout and target-counting coroutines and plays the level theme.
 * Update refills any nonzero ammo, shows how many TutorialTarget objects remain and, once none do,
 * runs the finish sequence: stop the music, play the end sting, show the completion object, wait,
 * record completion in PlayerPrefs and load build index 1. The public switches are what
 * TutorialTrigger zones call as the player walks through the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialManager : MonoBehaviour
{
    private LevelManager levelManager;

    private PlayerInput inputManager;

    private GunController gunController;

    private GrenadeController grenadeController;

    private MusicManager musicManager;

    public Text targetUI;

    /// <summary>
    /// Starts at 1, not 0, so Update does not end the tutorial in the half second before
    /// CheckTargets first counts.
    /// </summary>
    private int targetsRemaining = 1;

    private TutorialTarget[] targets;

    private bool tutorialEnd;

    public GameObject tutComplete;

	void Start ()
    {
        levelManager = FindObjectOfType<LevelManager>();

        inputManager = FindObjectOfType<PlayerInput>();

        grenadeController = FindObjectOfType<GrenadeController>();

        musicManager = FindObjectOfType<MusicManager>();

        gunController = FindObjectOfType<GunController>();

        inputManager.jumpAllowed = false;

        StartCoroutine(SetWeapon());

        StartCoroutine(CheckTargets());

        musicManager.PlayLevelThemeMusic();
    }

    void Update()
    {
        // Any positive count is reset to full every frame, so ammo never runs down; only a count
        // of zero stays put, which is how SetWeapon and RemoveGrenades keep grenades off.
        if (grenadeController.currentAmmo > 0)
            grenadeController.currentAmmo = 3;

        if (gunController.currentAmmo > 0)
            gunController.currentAmmo = 50;

        targetUI.text = "Targets Remaining : " + targetsRemaining;

        if (targetsRemaining == 0 && !tutorialEnd)
            EndTutorial();
    }

    public void EndTutorial()
    {
        StartCoroutine(FinishProcess());
    }

    IEnumerator FinishProcess()
    {
        // Set before the first yield so the next Update does not start a second finish sequence.
        tutorialEnd = true;
        musicManager.StopMusic();
        musicManager.PlayEndRoundSting();
        tutComplete.SetActive(true);

        while (musicManager._Sting.isPlaying)
            yield return null;

        yield return new WaitForSeconds(2f);

        // Both branches load the same scene; the key is written only on the first completion.
        if (PlayerPrefs.HasKey("TutorialComplete"))
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            PlayerPrefs.SetInt("TutorialComplete", 1);
            SceneManager.LoadScene(1);
        }
    }

    IEnumerator CheckTargets()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            targets = FindObjectsOfType<TutorialTarget>();

            if (targets != null)
            {
                targetsRemaining = targets.Length;
            }
            else
            {
                targetsRemaining = 0;
            }
        }
    }

    IEnumerator SetWeapon()
    {
        yield return new WaitForSeconds(0.5f);

        levelManager.allowGuns = false;
        levelManager.allowGrenades = false;

        grenadeController.currentAmmo = 0;
    }

    public void TurnOnWeapons()
    {
        levelManager.allowGuns = true;
        levelManager.allowGrenades = true;
 
        targetUI.gameObject.SetActive(true);
    }

    public void TurnOffWeapons()
    {
        levelManager.allowGuns = false;
        levelManager.allowGrenades = false;
    }

    public void RemoveGrenades()
    {
        grenadeController.currentAmmo = 0;
    }

    public void AllowGrenades()
    {
        grenadeController.currentAmmo = 3;
    }

    public void AllowJump()
    {
        inputManager.jumpAllowed = true;
    }

    public void DisableJump()
    {
        inputManager.jumpAllowed = false;
    }

    public void DisableWallSlide()
    {
        inputManager.wallSlideAllowed = false;
    }

    public void EnableWallSlide()
    {
        inputManager.wallSlideAllowed = true;
    }
}

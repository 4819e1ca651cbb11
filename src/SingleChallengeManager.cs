/*
 * Runs one single-player challenge level. StartGame starts a clock that ticks every tenth of a
 * second and a per-frame check that waits for the target list to empty, and that check then calls
 * EndGame. Each frame, Update drops destroyed targets and draws deaths, time, shots and grenades
 * against the level's targets in SinglePlayerManager.levelSetup[levelIndex], turning a label red
 * once its count passes the target. The counters are public fields, and deaths is also raised
 * through RegisterDeath. EndGame freezes movement and weapons, swaps the music for the end sting,
 * unlocks the next level and shows the score screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SingleChallengeManager : MonoBehaviour
{
	/////////////////////////
	// All the Variables!
	
	[Header("Level Setup")]
	public List<GameObject> targets;
	/// <summary>
	/// Index into SinglePlayerManager.levelSetup for this level's targets, and also passed to
	/// UnlockNextLevel and to the score screen.
	/// </summary>
	public int levelIndex;
	public bool resetPlatformsOnPlayerDeath;
	
	[Header("Runtime")]
	public bool gameInProgress;
	/// <summary>
	/// Seconds elapsed, written by Timer; any value already here when StartGame runs is carried on,
	/// since Timer counts on from it.
	/// </summary>
	public float timer;
	public int shotsFired;
	public int grenadesThrown;
	public int deaths;
	
	[Header("UI")]
	public GameObject ui_mainUI;
	public Text ui_deaths;
	public Text ui_timer;
	public Text ui_bullets;
	public Text ui_grenades;
	
	ScoreScreenManager scoreScreenManager;
	SinglePlayerManager singlePlayerManager;
	MusicManager musicManager;
	LevelManager levelManager;


	/////////////////////////
	// Game Loop Functions

	void Start ()
	{
		scoreScreenManager = FindObjectOfType<ScoreScreenManager>();
		singlePlayerManager = FindObjectOfType<SinglePlayerManager>();
		musicManager = FindObjectOfType<MusicManager>();
		levelManager = FindObjectOfType<LevelManager>();

		ui_mainUI.SetActive(true);
	}

	void Update ()
	{
		// A destroyed target compares equal to null under Unity's object equality, so removing it
		// here stops it counting toward the targets CheckForGameEnd waits on.
		for(int i=0; i<targets.Count; i++)
		{
			if(targets[i] == null)
			{
				targets.RemoveAt(i);
			}
		}

		// Once the last target is gone, the labels stop refreshing and keep their final values.
		if(targets.Count > 0)
		{
			ui_deaths.text = deaths + "/" + singlePlayerManager.levelSetup[levelIndex].targetDeaths;
			// Rounded to one decimal, so 12.34 s shows as 12.3, followed by the target time.
			ui_timer.text = System.Math.Round(timer, 1).ToString("N1") + "/" + singlePlayerManager.levelSetup[levelIndex].targetClearTime;
			ui_bullets.text = shotsFired + "/" + singlePlayerManager.levelSetup[levelIndex].targetShots;
			ui_grenades.text = grenadesThrown + "/" + singlePlayerManager.levelSetup[levelIndex].targetGrenades;

			// A count equal to its target stays white; only going over turns it red, e.g. 4 deaths
			// against a target of 3.
			if(deaths > singlePlayerManager.levelSetup[levelIndex].targetDeaths)
			{
				ui_deaths.color = Color.red;
			}
			else
			{
				ui_deaths.color = Color.white;
			}
			if(timer > singlePlayerManager.levelSetup[levelIndex].targetClearTime)
			{
				ui_timer.color = Color.red;
			}
			else
			{
				ui_timer.color = Color.white;
			}

			if(shotsFired > singlePlayerManager.levelSetup[levelIndex].targetShots)
			{
				ui_bullets.color = Color.red;
			}
			else
			{
				ui_bullets.color = Color.white;
			}

			if(grenadesThrown > singlePlayerManager.levelSetup[levelIndex].targetGrenades)
			{
				ui_grenades.color = Color.red;
			}
			else
			{
				ui_grenades.color = Color.white;
			}
		}
	}




	/////////////////////////
	// Game Code

	public void RegisterDeath()
	{
		deaths++;
	}

	/// <summary>
	/// Must be called to begin a run: without it the clock never ticks and the end check never
	/// runs, so EndGame is never reached.
	/// </summary>
	public void StartGame()
	{
		gameInProgress = true;
		StartCoroutine(Timer());
		StartCoroutine(CheckForGameEnd());
	}

	void EndGame()
	{
		ui_mainUI.SetActive(false);
		gameInProgress = false;	

		levelManager.allowMovement = false;
		levelManager.allowGuns = false;
		levelManager.allowGrenades = false;

		musicManager.StopAllMusicAndStings();
		musicManager.PlayEndRoundSting();

		singlePlayerManager.UnlockNextLevel(levelIndex);

		// The coroutine is started on this object, so it runs only while this component does; the
		// time is rounded the same way as the on-screen label.
		StartCoroutine(scoreScreenManager.ShowSingleScores(levelIndex, (float)System.Math.Round(timer, 1), deaths, shotsFired, grenadesThrown));
	}



	/////////////////////////
	// Timers

	IEnumerator Timer ()
	{
		// Subtracting the current timer makes the clock continue from it: with timer 2 and
		// Time.time 10, start is 8, so at Time.time 11 the timer reads 3.
		float start = Time.time - timer;
		while(gameInProgress)
		{
			yield return new WaitForSeconds(0.1f);
			// The clock reads the game time since the start, updated every 0.1 s, so the waits'
			// frame overshoot adds no lag.
			timer = Time.time - start;
		}
	}

	IEnumerator CheckForGameEnd ()
	{
		// Polled once per frame; EndGame runs on the first frame the list is found empty.
		while(targets.Count > 0)
		{
			yield return null;
		}
		
		EndGame();
	}
}

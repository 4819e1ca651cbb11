/*
 * Runs turkey hunt rounds as a state machine in one coroutine: each round reloads every gun to
 * three shots, spawns two birds, waits until TurkeyManager's list of birds in play is empty, then
 * scores the round. Turkey calls ShotBird to count hits, which light the current round's two
 * indicator images or, in endless mode, raise the kill count. A round with no hits counts a miss
 * and brings out the tree monkey. The normal game ends after round index 9, endless mode at the
 * third miss, and StartGame needs Start to have found the other managers first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TurkeyHuntGameManager : MonoBehaviour
{
	public TurkeyHuntGameManager.State currentState;

	[Header("UI Panels")]
	public TurkeyHuntGameManager.TurkeyUI[] panels;

	public Sprite ui_On;

	public Sprite ui_Off;

	public Text singleScore;

	[Header("Runtime")]
	public bool isEndless;

	public int numberShot;

	public int currentNumberKills;

	public int misses;

	private TurkeyManager turkeyManager;

	private StatsManager statsManager;

	private LevelManager levelManager;

	private PersistentGameManager gameManager;

	private MusicManager musicManager;

	private TreeMonkey treeMonkey;

	private Coroutine game;

	private GunController[] playerGuns;

	private void Start()
	{
		this.statsManager = UnityEngine.Object.FindObjectOfType<StatsManager>();
		this.turkeyManager = UnityEngine.Object.FindObjectOfType<TurkeyManager>();
		this.gameManager = UnityEngine.Object.FindObjectOfType<PersistentGameManager>();
		this.levelManager = UnityEngine.Object.FindObjectOfType<LevelManager>();
		this.treeMonkey = UnityEngine.Object.FindObjectOfType<TreeMonkey>();
		this.musicManager = UnityEngine.Object.FindObjectOfType<MusicManager>();
	}

	public void StartGame()
	{
		// Guns are found afresh on each start rather than once in Start.
		this.playerGuns = UnityEngine.Object.FindObjectsOfType<GunController>();
		this.SetupUI();
		// Stopping an earlier run keeps two state machines from running at once.
		if (this.game != null)
		{
			base.StopCoroutine(this.game);
		}
		this.game = base.StartCoroutine(this.MainThread());
	}

	public void FinishGame()
	{
		base.StopCoroutine(this.game);
		if (this.isEndless)
		{
			UnityEngine.Object.FindObjectOfType<UIManager>().turkeyHuntPanel.SetActive(false);
			UnityEngine.Object.FindObjectOfType<ScoreScreenManager>().ShowScores(0, PersistentGameManager.Team.Red);
			return;
		}
		UnityEngine.Object.FindObjectOfType<UIManager>().turkeyHuntPanel.SetActive(false);
		UnityEngine.Object.FindObjectOfType<ScoreScreenManager>().ShowScores(0, PersistentGameManager.Team.Red);
	}

	private void Update()
	{
		if (this.gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
		{
			// The single-player line reads like "Fails 1 / 3  Current Score 4  /  Best Score 9".
			this.singleScore.text = string.Concat(new object[]
			{
				"Fails ",
				this.misses,
				" / 3  Current Score ",
				this.currentNumberKills,
				"  /  Best Score ",
				this.statsManager.saveData.turkeySingleBestScore
			});
		}
	}

	public void ShotBird(int player)
	{
		if (!this.isEndless)
		{
			for (int i = 0; i < this.gameManager.players.Length; i++)
			{
				// Every player entry with a matching number is credited.
				if (this.gameManager.players[i].playerNumber == player)
				{
					this.gameManager.players[i].kills++;
				}
			}
			// The round's first image lights on the first hit and the second on the next, matching
			// the two birds spawned per round; panels is indexed by round, so it needs an entry
			// for each round played.
			if (this.panels[this.gameManager.currentRound].first.sprite == this.ui_Off)
			{
				this.panels[this.gameManager.currentRound].first.sprite = this.ui_On;
			}
			else
			{
				this.panels[this.gameManager.currentRound].second.sprite = this.ui_On;
			}
		}
		else
		{
			this.currentNumberKills++;
		}
		this.numberShot++;
	}

	private void SetupUI()
	{
		// Endless mode hides the indicators; otherwise all are reset to off, which ShotBird relies
		// on to choose the first image.
		if (this.isEndless)
		{
			for (int i = 0; i < this.panels.Length; i++)
			{
				this.panels[i].first.transform.gameObject.SetActive(false);
				this.panels[i].second.transform.gameObject.SetActive(false);
			}
			return;
		}
		for (int j = 0; j < this.panels.Length; j++)
		{
			this.panels[j].first.sprite = this.ui_Off;
			this.panels[j].second.sprite = this.ui_Off;
		}
	}

	private IEnumerator MainThread()
	{
		for (;;)
		{
			if (this.currentState == TurkeyHuntGameManager.State.StartingRound)
			{
				// Round 0 starts silently; later rounds are announced, and outside single player
				// index 9 shows as the final round.
				if (this.gameManager.currentRound > 0)
				{
					if (this.gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
					{
						base.StartCoroutine(this.levelManager.ShowOnScreenText("Round " + (this.gameManager.currentRound + 1), 0.7f, 0.4f, 0.75f));
					}
					else if (this.gameManager.currentRound != 9)
					{
						base.StartCoroutine(this.levelManager.ShowOnScreenText("Round " + (this.gameManager.currentRound + 1), 0.7f, 0.4f, 0.75f));
					}
					else
					{
						base.StartCoroutine(this.levelManager.ShowOnScreenText("Final Round", 0.7f, 0.4f, 0.6f));
					}
					this.musicManager.PlaySpecificSting(MusicManager.StingChoice.TurkeyHuntRound);
				}
				yield return new WaitForSeconds(1f);
				for (int i = 0; i < this.playerGuns.Length; i++)
				{
					this.playerGuns[i].currentAmmo = 3;
				}
				// Only the first gun found plays the reload sound.
				this.playerGuns[0].transform.gameObject.GetComponent<PlayerSounds>().PlayGunReloadSound();
				this.turkeyManager.SpawnBird(2);
				this.numberShot = 0;
				// Falls straight into the BirdsInPlay check in the same pass, while both new birds
				// are still listed.
				this.currentState = TurkeyHuntGameManager.State.BirdsInPlay;
			}
			if (this.currentState == TurkeyHuntGameManager.State.BirdsInPlay)
			{
				if (this.turkeyManager.birdsInPlay.Count == 0)
				{
					this.currentState = TurkeyHuntGameManager.State.EndingRound;
				}
				yield return null;
			}
			if (this.currentState == TurkeyHuntGameManager.State.EndingRound)
			{
				// numberShot was zeroed at round start, so zero here means neither bird was hit.
				if (this.numberShot == 0)
				{
					this.misses++;
					this.treeMonkey.DoMonkey();
					if (!this.isEndless)
					{
						base.StartCoroutine(this.levelManager.ShowOnScreenText("Missed!", 1.5f, 0.4f, 0.75f));
					}
					else
					{
						if (this.misses == 1)
						{
							base.StartCoroutine(this.levelManager.ShowOnScreenText("Fail!", 1.5f, 0.4f, 0.5f));
						}
						if (this.misses == 2)
						{
							base.StartCoroutine(this.levelManager.ShowOnScreenText("One More Chance!", 1.5f, 0.4f, 0.5f));
						}
						if (this.misses == 3)
						{
							base.StartCoroutine(this.levelManager.ShowOnScreenText("Game Over!", 1.5f, 0.4f, 0.75f));
							this.musicManager.PlaySpecificSting(MusicManager.StingChoice.TurkeyHuntGameEnd);
						}
					}
					// A missed round pauses three seconds before moving on, a round with hits one
					// second.
					yield return new WaitForSeconds(3f);
				}
				else
				{
					yield return new WaitForSeconds(1f);
				}
				if (this.gameManager.currentRound == 9 && !this.isEndless)
				{
					this.currentState = TurkeyHuntGameManager.State.GameFinished;
				}
				else
				{
					this.gameManager.currentRound++;
					this.currentState = TurkeyHuntGameManager.State.StartingRound;
				}
				// Checked after the round advance, this overrides it so the third endless miss
				// ends the game.
				if (this.isEndless && this.misses == 3)
				{
					this.currentState = TurkeyHuntGameManager.State.GameFinished;
				}
			}
			if (this.currentState == TurkeyHuntGameManager.State.GameFinished)
			{
				this.FinishGame();
				yield return null;
			}
			yield return null;
		}
	}

	[Serializable]
	public class TurkeyUI
	{
		public Image first;

		public Image second;
	}

	public enum State
	{
		StartingRound,
		BirdsInPlay,
		EndingRound,
		GameFinished
	}
}

/*
 * Keeps lifetime stats across scenes, tracks per-player stats for the current multiplayer match
 * and builds the end-of-match award lines. Lifetime totals in GlobalStats load from save_s.dat at
 * start or begin at zero, and WriteSaveData writes them back and then re-runs the achievement
 * check. A match begins with StartTrackingStats, which makes one PlayerStats per player. TrackStat
 * then counts each event against its player, and DoAwards scans the final counts to fill the
 * awards list with rich-text strings. The GlobalStats totals are public fields and are not raised
 * in this class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class StatsManager : MonoBehaviour
{
	/// <summary>
	/// One entry per player in the current match, numbered from 0 by StartTrackingStats and
	/// replaced at each new match.
	/// </summary>
	public List<PlayerStats> gameStats;
	/// <summary>
	/// Rich-text award lines filled by DoAwards and rebuilt from scratch on each call.
	/// </summary>
	public List<string> awards;
	public GlobalStats saveData;
	FileStream saveFile;
	/// <summary>
	/// True when a stats file existed at start; a later save does not update it.
	/// </summary>
	public bool saveDataExists;

	PersistentGameManager gameManager;
	SteamIntegration steam;

	/// <summary>
	/// Each value selects one PlayerStats counter in TrackStat.
	/// </summary>
	public enum StatType {Kill, HeadKill, ShotFired, StepTaken, Jump, WaterDeath, ExplosiveDeath, FireDeath, Grenade, Smoke, Flash, Flamethrower, Gauss, Minigun, Rocket, Sniper, Bounce}

	/// <summary>
	/// Lifetime totals saved as JSON; the field names are the JSON keys, so renaming one makes
	/// older files lose that value on load, since JsonUtility leaves missing fields at their
	/// defaults.
	/// </summary>
	[System.Serializable]
	public class GlobalStats
	{
		public int numberOfSinglePlayerRoundsPlayed;
		public int numberOfMultiplayerRoundsPlayed;
		public int numberOfKills;
		public int numberOfShotsFired;
		public int numberOfGrenadesThrown;
		public int numberOfHeadKills;
		public int numberOfEnvironmentKills;
		public int numberOfTurkeyHuntKills;
		public int turkeySingleBestScore;
	}

	/// <summary>
	/// One player's counters for the current match; playerNumber both matches TrackStat's player
	/// argument and indexes gameManager.players in DoAwards.
	/// </summary>
	[System.Serializable]
	public class PlayerStats
	{
		public string playerName;
		public int playerNumber;

		public int numberOfKills;
		public int numberOfHeadKills;
		public int numberOfShots;
		public int numberOfSteps;
		public int numberOfJumps;
		public int numberOfDeathsInWater;
		public int numberOfDeathsByExplosive;
		public int numberOfDeathsByFire;
		public int numberOfGrenades;
		public int numberOfSmoke;
		public int numberOfFlash;
		public int numberOfFlamethrower;
		public int numberOfGauss;
		public int numberOfMinigun;
		public int numberOfRockets;
		public int numberOfSniper;
		public int numberOfBounce;
	}


	void Start ()
	{
		gameManager = FindObjectOfType<PersistentGameManager>();
		steam = FindObjectOfType<SteamIntegration>();

		// Keeps this object when scenes change, so both the lifetime totals and the match stats
		// survive scene loads.
		DontDestroyOnLoad(gameObject);

		if(File.Exists(Application.persistentDataPath + "/save_s.dat"))
		{
			saveDataExists = true;
			LoadDataFromFile();
		}
		else
		{
			saveDataExists = false;
			// Nothing is written here; a file appears only after SaveDataToFile runs.
			saveData = new GlobalStats();
		}

		StartCoroutine(CheckAchievements());
	}

	public void SaveDataToFile ()
	{
		// File.Create overwrites any earlier file, so the file holds only the latest totals.
		saveFile = File.Create(Application.persistentDataPath + "/save_s.dat");
		StreamWriter writer = new StreamWriter(saveFile);
		writer.Write(JsonUtility.ToJson(saveData));
		writer.Close();
	}

	public void LoadDataFromFile ()
	{
		saveFile = File.Open(Application.persistentDataPath + "/save_s.dat", FileMode.Open);
		StreamReader reader = new StreamReader(saveFile);
		string json = reader.ReadToEnd();
		// The reader is closed before parsing, so the file is released even when the JSON turns
		// out to be bad.
		reader.Close();

		try
		{
			saveData = JsonUtility.FromJson<GlobalStats>(json);
		}
		catch (System.ArgumentException)
		{
			// A damaged file starts the stats afresh, as when there is no file.
			saveData = new GlobalStats();
		}
	}

	public void WriteSaveData ()
	{
		SaveDataToFile();
		StartCoroutine(CheckAchievements());
	}


	/// <summary>
	/// Each check is strict: a total must pass its threshold, e.g. 501 kills for the 500-kill
	/// achievement, or 2 multiplayer rounds for the first multiplayer one.
	/// </summary>
	IEnumerator CheckAchievements ()
	{
		// Waits frame by frame for Steam; the checks run only once it is initialized.
		while(!SteamManager.Initialized)
		{
			yield return null;
		}

		if(saveData.numberOfMultiplayerRoundsPlayed > 1)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_MULTIPLAYERPLAYED_1);
		}

		if(saveData.numberOfMultiplayerRoundsPlayed > 100)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_MULTIPLAYERPLAYED_100);
		}

		if(saveData.numberOfKills > 500)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_KILLS_500);
		}

		if(saveData.numberOfShotsFired > 10000)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_SHOTSFIRED_10000);
		}

		if(saveData.numberOfEnvironmentKills > 100)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_ENVIRONMENTKILLS_100);
		}

		if(saveData.numberOfTurkeyHuntKills > 200)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_ANIMAL_LOVER);
		}

		if(saveData.numberOfSinglePlayerRoundsPlayed > 100)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_MEDAL_HUNTER);
		}

		if(saveData.numberOfHeadKills > 100)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_HEAD_HUNTER);
		}

		if(saveData.numberOfGrenadesThrown > 200)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_GRENADESTHROWN_200);
		}

		// Runs after this pass's own unlock calls, so the achievements set just above are part of
		// the all-achievements check.
		if(steam.CheckForAllCompletion())
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_ALL_ACHIEVED);
		}
	}

	/// <summary>
	/// Increments one counter in each entry whose playerNumber equals player; an unknown player
	/// number changes nothing. With StartTrackingStats numbering entries by index, TrackStat(2,
	/// StatType.Jump) adds 1 to gameStats[2].numberOfJumps.
	/// </summary>
	public void TrackStat (int player, StatType type)
	{
		for(int i=0; i<gameStats.Count; i++)
		{
			if(gameStats[i].playerNumber == player)
			{
				switch(type)
				{
					case StatType.Bounce:
					gameStats[i].numberOfBounce++;
					break;

					case StatType.ExplosiveDeath:
					gameStats[i].numberOfDeathsByExplosive++;
					break;

					case StatType.FireDeath:
					gameStats[i].numberOfDeathsByFire++;
					break;

					case StatType.Flamethrower:
					gameStats[i].numberOfFlamethrower++;
					break;

					case StatType.Flash:
					gameStats[i].numberOfFlash++;
					break;

					case StatType.Gauss:
					gameStats[i].numberOfGauss++;
					break;

					case StatType.Grenade:
					gameStats[i].numberOfGrenades++;
					break;

					case StatType.HeadKill:
					gameStats[i].numberOfHeadKills++;
					break;

					case StatType.Jump:
					gameStats[i].numberOfJumps++;
					break;

					case StatType.Kill:
					gameStats[i].numberOfKills++;
					break;

					case StatType.Minigun:
					gameStats[i].numberOfMinigun++;
					break;

					case StatType.ShotFired:
					gameStats[i].numberOfShots++;
					break;

					case StatType.Rocket:
					gameStats[i].numberOfRockets++;
					break;

					case StatType.Smoke:
					gameStats[i].numberOfSmoke++;
					break;

					case StatType.Sniper:
					gameStats[i].numberOfSniper++;
					break;

					case StatType.StepTaken:
					gameStats[i].numberOfSteps++;
					break;

					case StatType.WaterDeath:
					gameStats[i].numberOfDeathsInWater++;
					break;
				}
			}
		}
	}

	public void StartTrackingStats ()
	{
		// Must run before TrackStat or DoAwards for a new match, since it discards the previous
		// match's counts; gameManager.players needs at least numberOfPlayers entries.
		gameStats = new List<PlayerStats>();
		
		// Each new PlayerStats starts with every counter at 0.
		for(int i = 0; i<gameManager.numberOfPlayers; i++)
		{
			gameStats.Add(new PlayerStats());
		}

		for(int i=0; i<gameStats.Count; i++)
		{
			// The number equals the list index, which is what lets DoAwards index
			// gameManager.players with either one.
			gameStats[i].playerNumber = i;
			gameStats[i].playerName = gameManager.players[i].name;
		}
	}

	/// <summary>
	/// Finds the leader of each stat in one pass, then adds award lines in a fixed order. Leaders
	/// start at player 0 with a count of 0, so when every count is zero the holder stays player 0.
	/// Comparisons are strict, so a tie goes to the earliest player: kills of 3, 5, 5 give the
	/// award to player 1.
	/// </summary>
	public void DoAwards () // for multiplayer
	{
		awards = new List<string>();

		int highestKills = 0;
		int playerWithHighestKills = 0;
		// Starts high so the first player's shot count always replaces it.
		int lowestAmmoUsed = 999999999;
		int playerWithLowestAmmoUsed = 0;
		int highestAmmoUsed = 0;
		int playerWithHighestAmmoUsed = 0;
		int highestJumps = 0;
		int playerWithHighestJumps = 0;
		int highestSteps = 0;
		int playerWithHighestSteps = 0;
		int highestGrenades = 0;
		int playerWithHighestGrenades = 0;
		int highestHeadKills = 0;
		int playerWithHighestHeadKills = 0;
		int highestFlamethrower = 0;
		int playerWithHighestFlamethrower = 0;
		int highestGauss = 0;
		int playerWithHighestGauss = 0;
		int highestMinigun = 0;
		int playerWithHighestMinigun = 0;
		int highestRocket = 0;
		int playerWithHighestRocket = 0;
		int highestSniper = 0;
		int playerWithHighestSniper = 0;
		int highestBounces = 0;
		int playerWithHighestBouncs = 0;
		int highestFlash = 0;
		int playerWithHighestFlash = 0;
		int highestSmoke = 0;
		int playerWithHighestSmoke = 0;
		int highestDrownings = 0;
		int playerWithHighestDrownings = 0;
		int highestFireDeath = 0;
		int playerWithHighestFireDeath = 0;
		int highestExploCide = 0;
		int playerWithHighestExploCide = 0;

		// Each counter is checked on its own, so one player can lead several stats.
		for(int i=0; i<gameStats.Count; i++)
		{
			if(gameStats[i].numberOfKills > highestKills)
			{
				highestKills = gameStats[i].numberOfKills;
				// Uses the list index rather than playerNumber; the two match because
				// StartTrackingStats numbers entries by index.
				playerWithHighestKills = i;
			}

			// Uses <, so with shots 5, 3, 3 the first of the tied players, player 1, keeps the
			// lowest.
			if(gameStats[i].numberOfShots < lowestAmmoUsed)
			{
				lowestAmmoUsed = gameStats[i].numberOfShots;
				playerWithLowestAmmoUsed = gameStats[i].playerNumber;
			}

			if(gameStats[i].numberOfShots > highestAmmoUsed)
			{
				highestAmmoUsed = gameStats[i].numberOfShots;
				playerWithHighestAmmoUsed = gameStats[i].playerNumber;
			}

			if(gameStats[i].numberOfJumps > highestJumps)
			{
				highestJumps = gameStats[i].numberOfJumps;
				playerWithHighestJumps = gameStats[i].playerNumber;
			}

			if(gameStats[i].numberOfSteps > highestSteps)
			{
				highestSteps = gameStats[i].numberOfSteps;
				playerWithHighestSteps = gameStats[i].playerNumber;
			}

			if(gameStats[i].numberOfGrenades > highestGrenades)
			{
				highestGrenades = gameStats[i].numberOfGrenades;
				playerWithHighestGrenades = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfHeadKills > highestHeadKills)
			{
				highestHeadKills = gameStats[i].numberOfHeadKills;
				playerWithHighestHeadKills = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfFlamethrower > highestFlamethrower)
			{
				highestFlamethrower = gameStats[i].numberOfFlamethrower;
				playerWithHighestFlamethrower = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfGauss > highestGauss)
			{
				highestGauss = gameStats[i].numberOfGauss;
				playerWithHighestGauss = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfMinigun > highestMinigun)
			{
				highestMinigun = gameStats[i].numberOfMinigun;
				playerWithHighestMinigun = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfRockets > highestRocket)
			{
				highestRocket = gameStats[i].numberOfRockets;
				playerWithHighestRocket = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfSniper > highestSniper)
			{
				highestSniper = gameStats[i].numberOfSniper;
				playerWithHighestSniper = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfBounce > highestBounces)
			{
				highestBounces = gameStats[i].numberOfBounce;
				playerWithHighestBouncs = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfFlash > highestFlash)
			{
				highestFlash = gameStats[i].numberOfFlash;
				playerWithHighestFlash = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfSmoke > highestSmoke)
			{
				highestSmoke = gameStats[i].numberOfSmoke;
				playerWithHighestSmoke = gameStats[i].playerNumber;
			}
	
			if(gameStats[i].numberOfDeathsInWater > highestDrownings)
			{
				highestDrownings = gameStats[i].numberOfDeathsInWater;
				playerWithHighestDrownings = gameStats[i].playerNumber;
			}

			if(gameStats[i].numberOfDeathsByFire > highestFireDeath)
			{
				highestFireDeath = gameStats[i].numberOfDeathsByFire;
				playerWithHighestFireDeath = gameStats[i].playerNumber;
			}

			if(gameStats[i].numberOfDeathsByExplosive > highestExploCide)
			{
				highestExploCide = gameStats[i].numberOfDeathsByExplosive;
				playerWithHighestExploCide = gameStats[i].playerNumber;
			}
		}
	
		// "most kills" award
		awards.Add("<i>Murder Death Kill Award -- </i><color=" + gameManager.players[playerWithHighestKills].team.ToString() + ">" + 
			gameManager.players[playerWithHighestKills].name + "</color> showed " + highestKills + " players whose boss");
	
		// pacifist award if there's any
		for(int i=0; i<gameStats.Count; i++)
		{
			// Only the first zero-kill player in list order gets the Pacifist line, since break
			// ends the search.
			if(gameStats[i].numberOfKills == 0)
			{
				// The name of the player's team value goes into a rich-text color tag, with the
				// player's name inside it; every award line is built the same way.
				awards.Add("<i>Pacifist Award -- </i><color=" + gameManager.players[gameStats[i].playerNumber].team.ToString() + ">" + 
					gameManager.players[gameStats[i].playerNumber].name + "</color> didn't hurt a fly");
				break;
			}
		}
	
		// cowardice award
		awards.Add("<i>Cowardice Award -- </i><color=" + gameManager.players[playerWithLowestAmmoUsed].team.ToString() + ">" + 
			gameManager.players[playerWithLowestAmmoUsed].name + "</color> conserved their ammo");
	
		// aggression award
		awards.Add("<i>Aggression Award -- </i><color=" + gameManager.players[playerWithHighestAmmoUsed].team.ToString() + ">" + 
			gameManager.players[playerWithHighestAmmoUsed].name + "</color> fired " + highestAmmoUsed + " bullets");
	
		
		// agility award
		awards.Add("<i>Agility Award -- </i><color=" + gameManager.players[playerWithHighestJumps].team.ToString() + ">" + 
			gameManager.players[playerWithHighestJumps].name + "</color> became airborne " + highestJumps + " times");
	
		// athleticism award
		awards.Add("<i>Athleticism Award -- </i><color=" + gameManager.players[playerWithHighestSteps].team.ToString() + ">" + 
			gameManager.players[playerWithHighestSteps].name + "</color> for " + highestSteps + " meters of cardio");
	
		// demolition man award
		if(highestGrenades > 0)
		{
			// This and the awards below are added only when the leader's count is above zero; the
			// kills, cowardice, aggression, agility and athleticism lines before it are always
			// added.
			awards.Add("<i>Demolition Man Award -- </i><color=" + gameManager.players[playerWithHighestGrenades].team.ToString() + ">" + 
				gameManager.players[playerWithHighestGrenades].name + "</color> pulled the pin " + highestGrenades + " times");
		}
	
		// Old School Award
		if(highestHeadKills > 0)
		{
			awards.Add("<i>Old School Award -- </i><color=" + gameManager.players[playerWithHighestHeadKills].team.ToString() + ">" + 
				gameManager.players[playerWithHighestHeadKills].name + "</color> won the plumbers way " + highestHeadKills + " times");
		}
	
		// Torched
		if(highestFlamethrower > 0)
		{
			awards.Add("<i>Arsonist Award -- </i><color=" + gameManager.players[playerWithHighestFlamethrower].team.ToString() + ">" + 
				gameManager.players[playerWithHighestFlamethrower].name + "</color> really loves to play with fire");
		}
	
		// Gauss
		if(highestGauss > 0)
		{
			awards.Add("<i>Popular Science Award -- </i><color=" + gameManager.players[playerWithHighestGauss].team.ToString() + ">" + 
				gameManager.players[playerWithHighestGauss].name + "</color> knows that gunpowder is so last century");
		}
	
		// Painless
		if(highestMinigun > 0)
		{
			awards.Add("<i>Ol' Painless Award -- </i><color=" + gameManager.players[playerWithHighestMinigun].team.ToString() + ">" + 
				gameManager.players[playerWithHighestMinigun].name + "</color> span it up " + highestMinigun + " times");
		}
	
		// Rocket man
		if(highestRocket > 0)
		{
			awards.Add("<i>RocketMan! Award -- </i><color=" + gameManager.players[playerWithHighestRocket].team.ToString() + ">" + 
				gameManager.players[playerWithHighestRocket].name + "</color> blasted off " + highestRocket + " times");
		}
	
		// Sniper
		if(highestSniper > 0)
		{
			awards.Add("<i>Deadly at Range Award -- </i><color=" + gameManager.players[playerWithHighestSniper].team.ToString() + ">" + 
				gameManager.players[playerWithHighestSniper].name + "</color> took aim with the long gun " + highestSniper + " times");
		}
	
		// Bounce
		if(highestBounces > 0)
		{
			awards.Add("<i>Never Saw it Coming Award -- </i><color=" + gameManager.players[playerWithHighestBouncs].team.ToString() + ">" + 
				gameManager.players[playerWithHighestBouncs].name + "</color> richocheted " + highestBounces + " bullets");
		}
	
		// Drowner
		if(highestDrownings > 0)
		{
			// A drowning leader needs at least one water death; with none, the line is left out.
			awards.Add("<i>Darwin Award -- </i><color=" + gameManager.players[playerWithHighestDrownings].team.ToString() + ">" + 
				gameManager.players[playerWithHighestDrownings].name + "</color> never evolved the ability to swim after " + highestDrownings + " attempts");
		}
	
		// Flasher
		if(highestFlash > 0)
		{
			awards.Add("<i>Shock and Awe Award -- </i><color=" + gameManager.players[playerWithHighestFlash].team.ToString() + ">" + 
				gameManager.players[playerWithHighestFlash].name + "</color> tried " + highestFlash + " times to stun everyone");
		}
	
		// blind
		if(highestSmoke > 0)
		{
			awards.Add("<i>Smokey! Award -- </i><color=" + gameManager.players[playerWithHighestSmoke].team.ToString() + ">" + 
				gameManager.players[playerWithHighestSmoke].name + "</color> tried " + highestSmoke + " times to blind everyone ");
		}
	
		// ExploCide
		if(highestExploCide > 0)
		{
			// Added before the fire-death line, so these two appear in the reverse of the order in
			// which they were scanned.
			awards.Add("<i>Rest in Pieces Award -- </i><color=" + gameManager.players[playerWithHighestExploCide].team.ToString() + ">" + 
				gameManager.players[playerWithHighestExploCide].name + "</color> stood too near things that go bang " + highestExploCide + " times");
		}
	
		// hot stuff
		if(highestFireDeath > 0)
		{
			awards.Add("<i>Most Flammable Award -- </i><color=" + gameManager.players[playerWithHighestFireDeath].team.ToString() + ">" + 
				gameManager.players[playerWithHighestFireDeath].name + "</color> really needs to learn that fire hurts");
		}
	}

}

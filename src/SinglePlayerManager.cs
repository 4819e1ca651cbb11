/*
 * Holds the per-level targets and the saved single-player progress, and keeps both alive across
 * scene loads. On start it loads progress from save_spd.dat under the persistent data path, or
 * writes the current inspector values there when no file exists. Progress is wrapped in
 * LevelProgressList for JSON. Each save, like each start, re-runs the achievement check, which
 * waits for Steam and then unlocks the cleared and aced tiers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class SinglePlayerManager : MonoBehaviour
{
	[Header("Level Setup")]
	public LevelSetup[] levelSetup;

	[Header("Single Levels & Stats Data")]
	public LevelProgress[] saveData;

	FileStream saveFile;
	SteamIntegration steam;

    
	[System.Serializable]
	public class LevelSetup
	{
		public float targetClearTime;
		public int targetShots;
		public int targetDeaths;
		public int targetGrenades;
		public PersistentGameManager.EnvironmentType environment;
		public int sceneIndex;
	}

	[System.Serializable]
	public class LevelProgress
	{
		public bool unlocked;
		public bool cleared;
		public float myClearTime;
		public int myShots;
		public int myDeaths;
		public int myGrenades;
		public bool aced;
	}

	[System.Serializable]
	class LevelProgressList
	{
		public LevelProgress[] levels;
	}



	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start ()
	{
		steam = FindObjectOfType<SteamIntegration>();

		if(File.Exists(Application.persistentDataPath + "/save_spd.dat"))
		{
			Load();
		}
		else
		{
			Save();
		}

		StartCoroutine(CheckAchievements());
	}

	/// <summary>
	/// Unlocks the level after index in memory only; the last level has no successor, so with 5
	/// levels index 4 changes nothing.
	/// </summary>
	public void UnlockNextLevel(int index)
	{
		if(saveData.Length > index+1)
		{
			saveData[index+1].unlocked = true;
		}
	}

	public void Save ()
	{
		saveFile = File.Create(Application.persistentDataPath + "/save_spd.dat");
		StreamWriter writer = new StreamWriter(saveFile);
		// JsonUtility serializes objects rather than bare arrays, so the array goes inside a
		// wrapper object.
		writer.Write(JsonUtility.ToJson(new LevelProgressList { levels = saveData }));
		writer.Close();

		StartCoroutine(CheckAchievements());
	}

	void Load()
	{
		saveFile = File.Open(Application.persistentDataPath + "/save_spd.dat", FileMode.Open);
		StreamReader reader = new StreamReader(saveFile);
		// Replaces the whole array, so the number of progress entries comes from the file, not
		// from the inspector.
		saveData = JsonUtility.FromJson<LevelProgressList>(reader.ReadToEnd()).levels;
		reader.Close();

	}

	public IEnumerator CheckAchievements()
	{
		// Waits one frame at a time until Steam is ready; if it never becomes ready, no
		// achievement is set.
		while(SteamManager.Initialized == false)
		{
			yield return null;
		}

		int numberCleared = 0;
		int numberAced = 0;

		for(int i = 0; i<saveData.Length; i++)
		{
			if(saveData[i].cleared)
			{
				numberCleared++;
			}
			if(saveData[i].aced)
			{
				numberAced++;
			}
		}

		// Tiers add up: 12 cleared levels unlock both the 1 and the 10 tier.
		if(numberCleared >= 1)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_CLEARED_1);
		}
		if(numberCleared >= 10)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_CLEARED_10);
		}
		if(numberCleared >= 24)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_CLEARED_ALL);
		}
		
		if(numberAced >= 1)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_ACED_1);
		}
		if(numberAced >= 10)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_ACED_10);
		}
		if(numberAced >= 24)
		{
			steam.UnlockAchievement(SteamIntegration.Achievements.ACH_ACED_ALL);
		}
	}
}

/*
 * Keeps a collected flag for each collectable id in a JSON file under the persistent data path,
 * lives across scene loads, and awards achievements by how many are collected. Start either loads
 * the file or writes the current data to create it. SetCollected marks an id, saves at once and
 * recounts, while CheckCollectable answers from the in-memory copy.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CollectableManager : MonoBehaviour
{ 
    FileStream saveFile;

    [Serializable]
    public class Collectable
    {
        public string id;
        public bool collected;
    }

    [Serializable]
    public class SaveData
    {
        public Collectable[] collectable;
    }

    public SaveData saveData;

    private SteamIntegration steam;

    // Use this for initialization
    void Awake ()
    {
        DontDestroyOnLoad(gameObject);
        steam = FindObjectOfType<SteamIntegration>();
	}
	
	void Start ()
    {
        // With no file yet, the inspector-set saveData is written out, so its id list seeds the
        // save.
        if (File.Exists(Application.persistentDataPath + "/save_c.dat"))
        {
            Load();
        }
        else
        {
            Save();
        }

        StartCoroutine(CheckAchievements());
    }

    public void Save()
    {
        saveFile = File.Create(Application.persistentDataPath + "/save_c.dat");

        StreamWriter writer = new StreamWriter(saveFile);
        writer.Write(JsonUtility.ToJson(saveData));
        writer.Close();
    }

    public void Load()
    {
        saveFile = File.Open(Application.persistentDataPath + "/save_c.dat", FileMode.Open);

        StreamReader reader = new StreamReader(saveFile);
        string json = reader.ReadToEnd();
        reader.Close();

        try
        {
            saveData = JsonUtility.FromJson<SaveData>(json);
        }
        catch (ArgumentException)
        {
            // If the JSON cannot be parsed, the file is overwritten with whatever saveData
            // currently holds.
            Save();
        }
    }

    public bool CheckCollectable(string id)
    {
        for (int i = 0; i < saveData.collectable.Length; i++)
        {
            // An unknown id, or one present but not collected, gives false.
            if(saveData.collectable[i].id == id && saveData.collectable[i].collected)
            {
                return true;
            }
        }

        return false;
    }

    public void SetCollected(string id)
    {
        for (int i = 0; i < saveData.collectable.Length; i++)
        {
            if (saveData.collectable[i].id == id)
            {
                saveData.collectable[i].collected = true;
            }
        }

        // The file is rewritten on every call, even when no entry matched the id.
        Save();
        StartCoroutine(CheckAchievements());
    }

    IEnumerator CheckAchievements()
    {
        while (!SteamManager.Initialized)
        {
            yield return null;
        }

        int numberCollected = 0;

        for (int i = 0; i < saveData.collectable.Length; i++)
        {
            if (saveData.collectable[i].collected)
            {
                numberCollected++;
            }
        }

        // Only exact counts unlock, so 5, 10, 15 or 20 collected each trigger one achievement and
        // a count of 12 unlocks nothing. Because this runs after each collection, each threshold
        // is met as the count passes through it.
        switch (numberCollected)
        {           
            case 5:
                steam.UnlockAchievement(SteamIntegration.Achievements.ACH_COLLECTABLE_5);
                break;
            case 10:
                steam.UnlockAchievement(SteamIntegration.Achievements.ACH_COLLECTABLE_10);
                break;
            case 15:
                steam.UnlockAchievement(SteamIntegration.Achievements.ACH_COLLECTABLE_15);
                break;
            case 20:
                steam.UnlockAchievement(SteamIntegration.Achievements.ACH_COLLECTABLE_20);
                break;
        }

        yield break;
    }
}

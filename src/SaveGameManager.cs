using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player's options (resolution, screen mode, vsync, volumes, mouse control) in
/// save_o.dat and puts them back into PersistentGameManager at start.
/// </summary>
public class SaveGameManager : MonoBehaviour
{
	public SaveData saveData;
	FileStream saveFile;
	PersistentGameManager gameManager;

	[System.Serializable]
	public class SaveData
	{
		public int currentResPosition;
		public bool fullscreen;
		public int vSync;
		public float musicVol;
		public float sfxVol;
		public bool firstPlayerMouseControl;
	}

	void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Runs after PersistentGameManager.Awake, which would otherwise overwrite the stored resolution
	/// with the current one. The menu reads the restored values when it opens, and they are applied
	/// here as ApplyAllSettings would, without writing the files again.
	/// </summary>
	void Start ()
	{
		gameManager = FindObjectOfType<PersistentGameManager>();

		if(File.Exists(Application.persistentDataPath + "/save_o.dat"))
		{
			LoadDataFromFile();

			gameManager.currentResPosition = saveData.currentResPosition;
			gameManager.fullscreen = saveData.fullscreen;
			gameManager.vSync = saveData.vSync;
			gameManager.musicVol = saveData.musicVol;
			gameManager.sfxVol = saveData.sfxVol;
			gameManager.firstPlayerMouseControl = saveData.firstPlayerMouseControl;

			Screen.SetResolution(gameManager.resolutions[gameManager.currentResPosition].width, gameManager.resolutions[gameManager.currentResPosition].height, gameManager.fullscreen);
			// SetBasicSettings is private; PersistentGameManager.Start also runs it, but may already
			// have run before this Start.
			gameManager.SendMessage("SetBasicSettings");
		}
	}

	/// <summary>
	/// Takes the current options from PersistentGameManager and writes them out.
	/// </summary>
	public void WriteSaveData ()
	{
		saveData = new SaveData();
		saveData.currentResPosition = gameManager.currentResPosition;
		saveData.fullscreen = gameManager.fullscreen;
		saveData.vSync = gameManager.vSync;
		saveData.musicVol = gameManager.musicVol;
		saveData.sfxVol = gameManager.sfxVol;
		saveData.firstPlayerMouseControl = gameManager.firstPlayerMouseControl;

		saveFile = File.Create(Application.persistentDataPath + "/save_o.dat");
		StreamWriter writer = new StreamWriter(saveFile);
		writer.Write(JsonUtility.ToJson(saveData));
		writer.Close();
	}

	void LoadDataFromFile ()
	{
		saveFile = File.Open(Application.persistentDataPath + "/save_o.dat", FileMode.Open);
		StreamReader reader = new StreamReader(saveFile);
		saveData = JsonUtility.FromJson<SaveData>(reader.ReadToEnd());
		reader.Close();
	}
}

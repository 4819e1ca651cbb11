using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

// Leaderboard 
// Used to save and read leaderboards
[Serializable]
public class Leaderboard : MonoBehaviour
{
    [HideInInspector]
    public boardSaveData saveData; // Save data

    [HideInInspector]
    public Dictionary<string, int> board_DeathmatchClassic;
    /// <summary>
    /// Only the fields used here refer to the file; the file is always opened and closed within one
    /// save or load call.
    /// </summary>
    private FileStream saveFile;

    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    void Start()
    {
        if (File.Exists(Application.persistentDataPath + "/save.lb"))
        {
            LoadBoards();
        }
        else
        {
            // Initialise save data if no file is found
            saveData = new boardSaveData();
            saveData.board_DeathmatchClassic = new Dictionary<string, int>();
        }
    }

    /// <summary>
    /// Save Score boards
    /// </summary>
    public void SaveBoards()
    {
        // Writes saveData, which AddLeaderBoardEntry edits directly.
        saveFile = File.Create(Application.persistentDataPath + "/save.lb");
        BinaryWriter writer = new BinaryWriter(saveFile);
        Dictionary<string, int> board = saveData.board_DeathmatchClassic;
        if (board == null)
        {
            // -1 marks a null board, and on load it gives an empty board.
            writer.Write(-1);
        }
        else
        {
            writer.Write(board.Count);
            foreach (KeyValuePair<string, int> entry in board)
            {
                writer.Write(entry.Key);
                writer.Write(entry.Value);
            }
        }
        writer.Flush();
        saveFile.Close();
    }
    
    /// <summary>
    /// Load score boards
    /// </summary>
    public void LoadBoards()
    {
        saveFile = File.Open(Application.persistentDataPath + "/save.lb", FileMode.Open);
        BinaryReader reader = new BinaryReader(saveFile);
        saveData = new boardSaveData();
        try
        {
            // The file format is an Int32 count, then that many pairs of a length-prefixed string
            // and an Int32.
            int count = reader.ReadInt32();
            if (count >= 0)
            {
                saveData.board_DeathmatchClassic = new Dictionary<string, int>();
                for (int i = 0; i < count; i++)
                {
                    string name = reader.ReadString();
                    // The indexer is used, so a duplicate name keeps the last value instead of
                    // throwing.
                    saveData.board_DeathmatchClassic[name] = reader.ReadInt32();
                }
            }
        }
        catch (IOException)
        {
            saveData.board_DeathmatchClassic = new Dictionary<string, int>();
        }
        catch (FormatException)
        {
            saveData.board_DeathmatchClassic = new Dictionary<string, int>();
        }
        saveFile.Close();
    }

    /// <summary>
    /// Copy the working dictionary into the save data
    /// </summary>
    public void ReadBoardData()
    {
        saveData.board_DeathmatchClassic = board_DeathmatchClassic;
    }

    /// <summary>
    /// Copy the save data back into the working dictionary
    /// </summary>
    public void WriteBoardData()
    {
        board_DeathmatchClassic = saveData.board_DeathmatchClassic;
    }

    /// <summary>
    /// Add Score to board
    /// </summary>
    /// <param name="board"></param>
    /// <param name="name"></param>
    /// <param name="score"></param>
    public void AddLeaderBoardEntry(PersistentGameManager.GameType board, string name, int score)
    {

        switch (board)
        {
            case PersistentGameManager.GameType.ClassicDeathmatch:
                // Adds to an existing total rather than replacing it. This edits saveData
                // directly, which SaveBoards writes.
                if (saveData.board_DeathmatchClassic.ContainsKey(name))
                {
                    int newScore = saveData.board_DeathmatchClassic[name] + score;
                    saveData.board_DeathmatchClassic[name] = newScore;
                }
                else
                {
                    saveData.board_DeathmatchClassic.Add(name, score);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Container for the saved leaderboards
    /// </summary>
    [Serializable]
    public class boardSaveData
    {
        public Dictionary<string, int> board_DeathmatchClassic = new Dictionary<string, int>();
    }

}

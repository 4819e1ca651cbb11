/*
 * Fills the end-of-level screen when enabled. The winner line names the first player still alive,
 * then one row per player is ranked by rounds won and coloured by team.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class EndLevelScreen : MonoBehaviour {

    public Text winnerText;

    public GameObject[] playerScoreObjects;

    private PersistentGameManager gameManager;
    private LevelManager levelManager;

    private void OnEnable()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        levelManager = FindObjectOfType<LevelManager>();

        // The alive player's playerNumber is used as an index into gameManager.players to get the
        // display name.
        winnerText.text = gameManager.players[levelManager.playersAlive[0].gameObject.GetComponent<Player>().playerNumber].name + " Wins";

        List<PersistentGameManager.Players> score = new List<PersistentGameManager.Players>();

        for (int i = 0; i < gameManager.numberOfPlayers; i++)
        {
            score.Add(gameManager.players[i]);
        }

        // Sorts by round wins, highest first, so wins of 1, 3 and 2 list as 3, 2, 1. List.Sort is
        // not stable, so tied players may appear in either order.
        score.Sort(SortByScore);

        for (int i = 0; i < gameManager.numberOfPlayers; i++)
        {
            // playerScoreObjects needs at least numberOfPlayers entries; rows beyond that are left
            // as they were.
            playerScoreObjects[i].SetActive(true);
            playerScoreObjects[i].GetComponentInChildren<Text>().text = "(" + (i + 1) + ") | " + score[i].name + "   Rounds Won = " + score[i].roundWins;

            if (score[i].team == PersistentGameManager.Team.Blue)
            {
                playerScoreObjects[i].GetComponentInChildren<Text>().color = Color.blue;
            }

            if (score[i].team == PersistentGameManager.Team.Red)
            {
                playerScoreObjects[i].GetComponentInChildren<Text>().color = Color.red;
            }

            if (score[i].team == PersistentGameManager.Team.Green)
            {
                playerScoreObjects[i].GetComponentInChildren<Text>().color = Color.green;
            }

            if (score[i].team == PersistentGameManager.Team.Yellow)
            {
                playerScoreObjects[i].GetComponentInChildren<Text>().color = Color.yellow;
            }
        }
    }

    public void ShowLoading()
    {
        winnerText.text = "Loading... please wait";
    }

    //For sorting 
    int SortByScore(PersistentGameManager.Players p1, PersistentGameManager.Players p2)
    {
        // Comparing p2 to p1 reverses the usual order, putting higher win counts first.
        return p2.roundWins.CompareTo(p1.roundWins);
    }

}

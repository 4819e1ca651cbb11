using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Flag Portal.
// Used on the flag capture map
public class FlagPortal : MonoBehaviour
{
    public GameObject targetter; // The marker object to guide player to
    /// <summary>
    /// Reactivated when a score is made, so this is a separate scene object from the one a player
    /// picks up.
    /// </summary>
    public GameObject flag; // The flag, to be released
    public PersistentGameManager.Team team; // Which team is this for
    public List<Player> myTeamPlayers; // List of all players on this team
    private PersistentGameManager gameManager;

    private void Start()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        // Created empty here; players must be added within two seconds or CheckForOwner destroys
        // the portal.
        myTeamPlayers = new List<Player>();
        GetComponent<SpriteRenderer>().enabled = false;
        StartCoroutine(CheckForOwner());
    }

    // If we have players om our team, Check for if one of those players have the flag
    private void Update()
    {
        if(myTeamPlayers.Count > 0)
        {
            // If we have the flag, turn the mini map marker on
            for (int i = 0; i < myTeamPlayers.Count; i++)
            {
                if (myTeamPlayers[i].hasFlag)
                {
                    // Checks activeSelf so the off-screen marker is pointed here only once, not
                    // every frame.
                    if (!targetter.activeSelf)
                    {
                        targetter.SetActive(true);
                        FindObjectOfType<OffScreenTargettter>().target = this.transform;
                    }
                }
            }
        }
    }

    // Turn on this portal, called by the Flag game manager
    public void TurnOn()
    {
        GetComponent<SpriteRenderer>().enabled = true;
    }

    /// <summary>
    /// Targetter Controls
    /// Switch OFF
    /// </summary>
    public void SwitchOffTargetter()
    {
        targetter.SetActive(false);
    }

    /// <summary>
    /// Destroy if no player is in this team
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckForOwner()
    {
        yield return new WaitForSeconds(2f);
        if (myTeamPlayers.Count == 0)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Trigger
    /// Drop flag
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a player on this portal's team who carries the flag can score here.
        if(collision.tag == "Player" && collision.gameObject.GetComponent<Player>().hasFlag && collision.gameObject.GetComponent<Player>().team == team)
        {
            collision.gameObject.GetComponent<Player>().hasFlag = false;
            targetter.SetActive(false);
            gameManager.ScoreRoundWin(collision.gameObject.GetComponent<Player>().playerNumber, collision.gameObject.GetComponent<Player>().team);
            flag.SetActive(true);
            // Focuses the camera on the scoring player for 2 seconds.
            Camera.main.GetComponent<CameraZoomFollow>().SetManualTarget(2f, collision.transform.position, false);
        }
    }
}

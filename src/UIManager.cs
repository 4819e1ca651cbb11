/*
 * Drives the match HUD and the pause menus. Start caches the managers, highlights No in the quit
 * prompt, hides the timer when the level has none and starts GetPlayers, which collects
 * Player-tagged objects and sets each panel's head sprite. Each frame Update opens or closes the
 * single-player or shared pause menu to match gameManager.gameIsPaused, updates the round timer
 * and refreshes every living player's name, bullet count and grenade icons. DoPauseMenuInput moves
 * the menu highlight; the selected option is read back from which option Image shows its On
 * sprite, and currentPauseMenuState decides whether the option list or the yes/no prompt takes
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Hidden while the shared pause menu is open, except in the two turkey modes, which hide
    /// turkeyHuntPanel instead.
    /// </summary>
    public GameObject mainGameUI;

    /// <summary>
    /// Shared pause menu for every mode except SinglePlayer, with two options, Resume and Quit. The
    /// Normal child holds the options and the Validation child the yes/no quit prompt; Select swaps
    /// between them. There is no separate selection index: the highlighted option is whichever
    /// Image shows its On sprite, so exactly one of the two should start with its On sprite, or Up,
    /// Down and Select find no match in the Normal state and do nothing.
    /// </summary>
    [Header("Pause Menu Setup")]
    //PauseMenu
    public GameObject pauseMenu;
    public GameObject pauseMenuNormal;
    public GameObject pauseMenuValidation;
    public Image pauseResumeImage;
    public Image pauseQuitImage;
    /// <summary>
    /// Yes and No of the quit prompt; the chosen one is held in currentPauseMenuSelection and drawn
    /// in the orange highlight colour, the other in white.
    /// </summary>
    public Text pauseTextYes;
    public Text pauseTextNo;
    public Sprite pauseResumeOn;
    public Sprite pauseResumeOff;
    public Sprite pauseQuitOn;
    public Sprite pauseQuitOff;

    /// <summary>
    /// Single-player pause menu with three options; by the Up and Down handling their vertical
    /// order is Resume, Retry, Quit. As with the shared menu, the highlighted option is the Image
    /// showing its On sprite.
    /// </summary>
    [Header("Pause Single Menu Setup")]
    //Single Pause Menu
    public GameObject singlePauseMenu;
    public GameObject singlePauseMenuNormal;
    public GameObject singlePauseMenuValidation;
    public Image singlePauseResumeImage;
    public Image singlePauseQuitImage;
    public Image singlePauseRetryImage;
    public Text singlePauseTextYes;
    public Text singlePauseTextNo;
    public Sprite singlePauseResumeOn;
    public Sprite singlePauseResumeOff;
    public Sprite singlePauseQuitOn;
    public Sprite singlePauseQuitOff;
    public Sprite singlePauseRetryOn;
    public Sprite singlePauseRetryOff;

    /// <summary>
    /// Shown in place of mainGameUI in TurkeyHunt and TurkeySingle, and hidden while their pause
    /// menu is open.
    /// </summary>
    [Header("Turkey Hunt Setup")]
    //Turkey Hunt
    public GameObject turkeyHuntPanel;

    /// <summary>
    /// One panel per player slot; slot i shows the player whose playerNumber is i, in Update,
    /// GetPlayers and KillPlayer alike.
    /// </summary>
    [Header("Multiplayer Setup")]
    //Multiplayer
    public UIPlayer[] uiPlayer;

    /// <summary>
    /// Grenade icons by type; the Super variants reuse the Normal and Cluster icons, and the empty
    /// sprite marks an unused slot.
    /// </summary>
    public Sprite grenadeEmptySprite;
    public Sprite grenadeNormalSprite;
    public Sprite grenadeClusterSprite;
    public Sprite grenadeSmokeSprite;
    public Sprite grenadeFlashbangSprite;
    /// <summary>
    /// UIPanelOff marks the panel of a dead or absent player.
    /// </summary>
    public Sprite UIPanelOn;
    public Sprite UIPanelOff;

    public Text timer;

    /// <summary>
    /// Filled once by GetPlayers and shrunk by KillPlayer; only players still in it get their panel
    /// refreshed.
    /// </summary>
    public List<GameObject> activePlayersList;
    public PersistentGameManager gameManager;
    private LevelManager levelManager;
    private LevelLoader levelLoader;
    private SinglePlayerManager singlePlayerManager;
    private SingleChallengeManager singleChallengeManager;

    /// <summary>
    /// Compared by reference with the Yes and No Text objects, so it must hold one of the pair for
    /// the menu this game type uses.
    /// </summary>
    public Text currentPauseMenuSelection;
    /// <summary>
    /// Normal: Up, Down and Select act on the option list. Validation: Left, Right and Select act
    /// on the yes/no prompt. Select is the only input that moves between the two.
    /// </summary>
    public PauseMenuState currentPauseMenuState;

    void Start ()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        levelManager = FindObjectOfType<LevelManager>();
        levelLoader = FindObjectOfType<LevelLoader>();
        singlePlayerManager = FindObjectOfType<SinglePlayerManager>();
        // The player list stays empty until this coroutine runs after its short wait, so for the
        // first frames Update refreshes no panels.
        StartCoroutine(GetPlayers());

        // The quit prompt starts with No highlighted in the orange colour, in whichever menu this
        // game type uses.
        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
        {
            currentPauseMenuSelection = singlePauseTextNo;
            singlePauseTextNo.color = new Color32(255, 142, 00, 255);
        }
        else
        {
            currentPauseMenuSelection = pauseTextNo;
            pauseTextNo.color = new Color32(255, 142, 00, 255);
        }

        // Without a round timer the text is hidden and Update never calls DoTimer.
        if (!levelManager.hasRoundtimer)
            timer.enabled = false;
    }
	
	void Update ()
    {
        // The activeSelf checks make opening and closing happen once per change of the paused flag
        // rather than every frame.
        if (gameManager.gameIsPaused)
        {
            if(gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
            {
                if(!singlePauseMenu.activeSelf)
                    singlePauseMenu.SetActive(true);
            }
            else
            {
                if (!pauseMenu.activeSelf)
                {
                    // The turkey modes hide their own panel instead of the main game UI, and the unpause
                    // path restores the same one.
                    if (gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt || gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
                    {
                        pauseMenu.SetActive(true);
                        turkeyHuntPanel.SetActive(false);
                    }
                    else
                    {
                        pauseMenu.SetActive(true);
                        mainGameUI.SetActive(false);
                    }
                }
            }  
        }

        if(!gameManager.gameIsPaused)
        {
            if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
            {
                if (singlePauseMenu.activeSelf)
                    singlePauseMenu.SetActive(false);
            }
            else
            {
                if (pauseMenu.activeSelf)
                {
                    if (gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt || gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
                    {
                        pauseMenu.SetActive(false);
                        turkeyHuntPanel.SetActive(true);
                    }
                    else
                    {
                        pauseMenu.SetActive(false);
                        mainGameUI.SetActive(true);
                    }
                }
            }
        }

        if(levelManager.hasRoundtimer)
            DoTimer();

        // Panel slot i is filled from whichever active player has playerNumber i, so list order
        // does not matter.
        for (int i = 0; i < uiPlayer.Length; i++)
        {
            // For each slot, the living players are scanned for the matching number; a slot with
            // no match keeps whatever it last showed.
            for (int k = 0; k < activePlayersList.Count; k++)
            {
                if(activePlayersList[k].GetComponent<Player>().playerNumber == i)
                {
                    // The name comes from gameManager.players at the same index, so that array
                    // must cover every playerNumber in use.
                    uiPlayer[i].name.text = gameManager.players[i].name;

                    // Ammo, grenade count and grenade type are read from the components on the
                    // same player object every frame.
                    int currentAmmo = activePlayersList[k].GetComponent<GunController>().currentAmmo;
                    int currentGrenade = activePlayersList[k].GetComponent<GrenadeController>().currentAmmo;
                    GrenadeController.GrenadeType currentType = activePlayersList[k].GetComponent<GrenadeController>().type;

                    // A count of exactly 0 is shown as the ∞ sign; any other value, negative
                    // included, is shown as its number.
                    if (currentAmmo == 0)
                    {
                        uiPlayer[i].bullets.text = "∞";
                    }
                    else
                    {
                        uiPlayer[i].bullets.text = currentAmmo.ToString();
                    }

                    // A count of n fills the first n of three icon slots with the current type's
                    // icon and leaves the rest empty; e.g. 2 Smoke grenades give smoke, smoke,
                    // empty. A count outside 0 to 3, or a type none of the branches lists, matches
                    // nothing and leaves the icons as they were. The grenades array needs at least
                    // three Images.
                    switch (currentGrenade)
                    {
                        
                        // At zero every listed type gives the same result, three empty slots.
                        case 0:
                            {
                                if (currentType == GrenadeController.GrenadeType.Normal || currentType == GrenadeController.GrenadeType.SuperGrenade)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if(currentType == GrenadeController.GrenadeType.Cluster || currentType == GrenadeController.GrenadeType.SuperCluster)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Smoke)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Flashbang)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }

                                break;
                            }

                            case 1:
                            {
                                if (currentType == GrenadeController.GrenadeType.Normal || currentType == GrenadeController.GrenadeType.SuperGrenade)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeNormalSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Cluster || currentType == GrenadeController.GrenadeType.SuperCluster)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeClusterSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Smoke)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeSmokeSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Flashbang)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeFlashbangSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeEmptySprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                break;
                            }

                            case 2:
                            {
                                if (currentType == GrenadeController.GrenadeType.Normal || currentType == GrenadeController.GrenadeType.SuperGrenade)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeNormalSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeNormalSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Cluster || currentType == GrenadeController.GrenadeType.SuperCluster)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeClusterSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeClusterSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Smoke)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeSmokeSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeSmokeSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Flashbang)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeFlashbangSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeFlashbangSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeEmptySprite;
                                }
                                break;
                            }

                            case 3:
                            {
                                if (currentType == GrenadeController.GrenadeType.Normal || currentType == GrenadeController.GrenadeType.SuperGrenade)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeNormalSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeNormalSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeNormalSprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Cluster || currentType == GrenadeController.GrenadeType.SuperCluster)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeClusterSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeClusterSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeClusterSprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Smoke)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeSmokeSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeSmokeSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeSmokeSprite;
                                }
                                else if (currentType == GrenadeController.GrenadeType.Flashbang)
                                {
                                    uiPlayer[i].grenades[0].sprite = grenadeFlashbangSprite;
                                    uiPlayer[i].grenades[1].sprite = grenadeFlashbangSprite;
                                    uiPlayer[i].grenades[2].sprite = grenadeFlashbangSprite;
                                }
                                break;
                            }
                    }
                }
            }
        }
    }

    private void DoTimer()
    {
        // Remaining time is roundTimer minus currentTimer; e.g. 60 − 50 = 10 is shown as 10 and,
        // being below 11, turns the text red.
        timer.text = (gameManager.roundTimer - levelManager.currentTimer).ToString();

        if (gameManager.roundTimer - levelManager.currentTimer < 11)
            timer.color = Color.red;
    }

    /// <summary>
    /// Greys out the dead player's panel (panels are indexed by player number) and drops the player
    /// from the list.
    /// </summary>
    public void KillPlayer(int player)
    {
        for (int i = 0; i < activePlayersList.Count; i++)
        {
            // Matching is by playerNumber, and the same number indexes uiPlayer; if no living
            // player has it, nothing changes, so a second call for the same player does nothing.
            if (activePlayersList[i].GetComponent<Player>().playerNumber == player)
            {
                // Switching the panel to UIPanelOff and hiding the item holder greys the slot,
                // while its last name and counts stay visible because Update no longer refreshes
                // it.
                uiPlayer[player].panel.sprite = UIPanelOff;

                if (uiPlayer[player].itemHolder.activeSelf)
                    uiPlayer[player].itemHolder.SetActive(false);
                
                if (uiPlayer[player].itemHolder.activeSelf)
                    uiPlayer[player].itemHolder.SetActive(false);

                // Removing shortens the list under the loop index, so the loop stops right after.
                activePlayersList.Remove(activePlayersList[i]);
                break;
            }
        }
    }

    public void DoPauseMenuInput(PauseMenuInput input)
    {
        // Every input is ignored while the game is not paused.
        if (gameManager.gameIsPaused)
        {
            switch (input)
            {
                // Each branch also checks the Normal state and the chain is else-if, so one press
                // moves the highlight exactly one step: in the single-player menu Up goes Resume
                // to Quit, Retry to Resume and Quit to Retry, wrapping at the top; in the shared
                // menu Up and Down both just toggle between its two options.
                case PauseMenuInput.Up:
                    {
                        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
                        {
                            if (singlePauseResumeImage.sprite == singlePauseResumeOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseResumeImage.sprite = singlePauseResumeOff;
                                singlePauseQuitImage.sprite = singlePauseQuitOn;
                                singlePauseRetryImage.sprite = singlePauseRetryOff;
                            }
                            else if (singlePauseRetryImage.sprite == singlePauseRetryOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseResumeImage.sprite = singlePauseResumeOn;
                                singlePauseQuitImage.sprite = singlePauseQuitOff;
                                singlePauseRetryImage.sprite = singlePauseRetryOff;
                            }
                            else if (singlePauseQuitImage.sprite == singlePauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseResumeImage.sprite = singlePauseResumeOff;
                                singlePauseQuitImage.sprite = singlePauseQuitOff;
                                singlePauseRetryImage.sprite = singlePauseRetryOn;
                            }
                        }
                        else
                        {
                            if (pauseResumeImage.sprite == pauseResumeOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                pauseResumeImage.sprite = pauseResumeOff;
                                pauseQuitImage.sprite = pauseQuitOn;
                            }
                            else if (pauseQuitImage.sprite == pauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                pauseResumeImage.sprite = pauseResumeOn;
                                pauseQuitImage.sprite = pauseQuitOff;
                            }
                        }
                        break;
                    }
                // Down is the reverse cycle: Resume to Retry, Retry to Quit, Quit back to Resume.
                case PauseMenuInput.Down:
                    {
                        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
                        {
                            if (singlePauseResumeImage.sprite == singlePauseResumeOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseResumeImage.sprite = singlePauseResumeOff;
                                singlePauseQuitImage.sprite = singlePauseQuitOff;
                                singlePauseRetryImage.sprite = singlePauseRetryOn;
                            }
                            else if (singlePauseRetryImage.sprite == singlePauseRetryOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseResumeImage.sprite = singlePauseResumeOff;
                                singlePauseQuitImage.sprite = singlePauseQuitOn;
                                singlePauseRetryImage.sprite = singlePauseRetryOff;
                            }
                            else if (singlePauseQuitImage.sprite == singlePauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseResumeImage.sprite = singlePauseResumeOn;
                                singlePauseQuitImage.sprite = singlePauseQuitOff;
                                singlePauseRetryImage.sprite = singlePauseRetryOff;
                            }
                        }
                        else
                        {
                            if (pauseResumeImage.sprite == pauseResumeOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                pauseResumeImage.sprite = pauseResumeOff;
                                pauseQuitImage.sprite = pauseQuitOn;
                            }
                            else if (pauseQuitImage.sprite == pauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                pauseResumeImage.sprite = pauseResumeOn;
                                pauseQuitImage.sprite = pauseQuitOff;
                            }
                        }
                        break;
                    }
                // Left and Right only work in the Validation state; Left moves from No to Yes and
                // Right from Yes to No, so Yes sits on the left and presses past either end do
                // nothing.
                case PauseMenuInput.Left:
                    {
                        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
                        {
                            if (currentPauseMenuSelection == singlePauseTextNo && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                currentPauseMenuSelection = singlePauseTextYes;
                                singlePauseTextNo.color = Color.white;
                                singlePauseTextYes.color = new Color32(255, 142, 00, 255);
                            }
                        }
                        else
                        {
                            if (currentPauseMenuSelection == pauseTextNo && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                currentPauseMenuSelection = pauseTextYes;
                                pauseTextNo.color = Color.white;
                                pauseTextYes.color = new Color32(255, 142, 00, 255);
                            }
                        }
                        break;
                    }
                case PauseMenuInput.Right:
                    {
                        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
                        {
                            if (currentPauseMenuSelection == singlePauseTextYes && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                currentPauseMenuSelection = singlePauseTextNo;
                                singlePauseTextNo.color = new Color32(255, 142, 00, 255);
                                singlePauseTextYes.color = Color.white;
                            }
                        }
                        else
                        {
                            if (currentPauseMenuSelection == pauseTextYes && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                currentPauseMenuSelection = pauseTextNo;
                                pauseTextNo.color = new Color32(255, 142, 00, 255);
                                pauseTextYes.color = Color.white;
                            }
                        }
                        break;
                    }
                // Branches are tried in order and the first match wins. In the Normal state the
                // highlighted option acts; in Validation the chosen word acts: Yes unpauses and
                // loads build index 1, No returns to the option list.
                case PauseMenuInput.Select:
                    {
                        if(gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
                        {
                            if (singlePauseRetryImage.sprite == singlePauseRetryOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                gameManager.TogglePauseGame(false);
                                // The scene to reload comes from the SingleChallengeManager found
                                // at this moment, whose levelIndex indexes
                                // singlePlayerManager.levelSetup; both must exist when Retry is
                                // chosen.
                                levelLoader.LoadLevel(singlePlayerManager.levelSetup[FindObjectOfType<SingleChallengeManager>().levelIndex].sceneIndex, false);
                            }
                            else if (singlePauseResumeImage.sprite == singlePauseResumeOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                gameManager.TogglePauseGame(false);
                            }
                            else if (singlePauseQuitImage.sprite == singlePauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                // Quit opens the yes/no prompt instead of leaving straight away.
                                singlePauseMenuNormal.SetActive(false);
                                singlePauseMenuValidation.SetActive(true);
                                currentPauseMenuState = PauseMenuState.Validation;
                            }
                            else if (currentPauseMenuSelection == singlePauseTextYes && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                gameManager.TogglePauseGame(false);
                                SceneManager.LoadScene(1);
                            }
                            else if (currentPauseMenuSelection == singlePauseTextNo && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                // No only swaps the panels back; the selection stays on No, so the
                                // prompt reopens with No highlighted.
                                singlePauseMenuNormal.SetActive(true);
                                singlePauseMenuValidation.SetActive(false);
                                currentPauseMenuState = PauseMenuState.Normal;
                            }
                            else if (singlePauseQuitImage.sprite == singlePauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                singlePauseMenuNormal.SetActive(false);
                                singlePauseMenuValidation.SetActive(true);
                                currentPauseMenuState = PauseMenuState.Validation;
                            }
                        }
                        else
                        {
                            // The shared menu has no Retry option, so its Select handles only
                            // Resume, Quit and the prompt.
                            if (pauseResumeImage.sprite == pauseResumeOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                gameManager.TogglePauseGame(false);
                            }
                            else if (pauseQuitImage.sprite == pauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                pauseMenuNormal.SetActive(false);
                                pauseMenuValidation.SetActive(true);
                                currentPauseMenuState = PauseMenuState.Validation;
                            }
                            else if (currentPauseMenuSelection == pauseTextYes && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                gameManager.TogglePauseGame(false);
                                SceneManager.LoadScene(1);
                            }
                            else if (currentPauseMenuSelection == pauseTextNo && currentPauseMenuState == PauseMenuState.Validation)
                            {
                                pauseMenuNormal.SetActive(true);
                                pauseMenuValidation.SetActive(false);
                                currentPauseMenuState = PauseMenuState.Normal;
                            }
                            else if (pauseQuitImage.sprite == pauseQuitOn && currentPauseMenuState == PauseMenuState.Normal)
                            {
                                pauseMenuNormal.SetActive(false);
                                pauseMenuValidation.SetActive(true);
                                currentPauseMenuState = PauseMenuState.Validation;
                            }
                        }
                        break;
                    }

                case PauseMenuInput.Cancel:
                    break;
            }
        }
    }

    IEnumerator GetPlayers()
    {
        // The search runs once, after this 0.01 s wait; Player-tagged objects that appear later
        // are never added.
        yield return new WaitForSeconds(0.01f);

        GameObject[] activePlayers = GameObject.FindGameObjectsWithTag("Player");

        // Players are appended to whatever the serialized list already holds rather than replacing
        // it.
        for (int i = 0; i < activePlayers.Length; i++)
            activePlayersList.Add(activePlayers[i]);

        for (int i = 0; i < activePlayersList.Count; i++)
        {
            // Loads every sprite under Art/Player/ plus the player's head name through Resources
            // and uses the first, so at least one sprite must exist at that path.
            Sprite[] headSprite = Resources.LoadAll<Sprite>("Art/Player/" + activePlayersList[i].GetComponent<PlayerAnimator>().head);

            // Head slots are indexed by player number, like the names and ammo.
            uiPlayer[activePlayersList[i].GetComponent<Player>().playerNumber].head.sprite = headSprite[0];
        }

        // Greys panels whose index is at or past the player count; e.g. 2 players and 4 panels
        // turns off slots 2 and 3. This lines up with the number-indexed panels only when players
        // are numbered from 0 upward without gaps.
        for (int i = 0; i < uiPlayer.Length; i++)
        {
            if (i > activePlayersList.Count - 1)
            {
                uiPlayer[i].panel.sprite = UIPanelOff;

                if (uiPlayer[i].itemHolder.activeSelf)
                    uiPlayer[i].itemHolder.SetActive(false);

                if (uiPlayer[i].itemHolder.activeSelf)
                    uiPlayer[i].itemHolder.SetActive(false);
            }
        }
    }

    /// <summary>
    /// One player's HUD panel; Update writes three entries of grenades, so it needs at least three
    /// Images.
    /// </summary>
    [System.Serializable]
    public class UIPlayer
    {
        public Image panel;
        public Image head;
        public Text name;
        public Text bullets;
        public Image[] grenades;
        public GameObject itemHolder;
    }

    /// <summary>
    /// Navigation input handed to DoPauseMenuInput; Cancel matches a case but changes nothing.
    /// </summary>
    public enum PauseMenuInput
    {
        Up,
        Down,
        Left,
        Right,
        Select,
        Cancel
    }

    public enum PauseMenuState
    {
        Normal,
        Validation
    }
}

/*
 * Runs the game's front-end menus as a state machine held in currentState. Each frame Update
 * clears one-frame input flags, SetAxisInput refills them from every Rewired player, and a switch
 * on the state moves the highlight, toggles panels with SetActive or writes choices into the
 * PersistentGameManager. The current item is found by comparing sprites or text colours, not by
 * stored indices: an Image showing its "On" sprite, a Text coloured orange, or a weapon panel
 * showing a "selected" sprite. Start launches three endless coroutines: one pulses the highlighted
 * challenge icon, one polls player panels and starts a multiplayer game, and one refreshes the
 * controller footer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;
using Rewired.Data.Mapping;
/// <summary>
/// Main menu manager.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Which menu Update is driving this frame; Start sets it to Main, and each transition in
	/// Update changes it together with the SetActive calls that swap the visible panel.
	/// </summary>
	MenuState currentState;
	/// <summary>
	/// Prefix for the footer line; SetFooterText appends the detected controller list to it once a
	/// second.
	/// </summary>
	public string versionInfo;

	/// <summary>
	/// UI holders.
	/// </summary>
	[Header("UI Holders")]
	public GameObject MenuMain;
	/// <summary>
	/// Menu panel roots. Update hides one and shows another whenever it changes currentState, so
	/// the visible panel and the state are kept in step only by those paired calls.
	/// </summary>
	public GameObject MenuSingleplayer;
	public GameObject MenuSingleChallenge;
	public GameObject MenuMultiplayer;
	public GameObject MenuOptions;
	public GameObject MenuCredits;
	public GameObject MenuCustomisation;
	public GameObject MenuTutorial;
	public GameObject MenuCustomGame;
	/// <summary>
	/// Shown right after a StartGame call. For the first challenge level its LoadingScreen
	/// component is also asked to show the challenge tutorial screen.
	/// </summary>
	public GameObject MenuLoadingScreen;
	/// <summary>
	/// Indexed by the same player number as gameManager.players and the Rewired players, so
	/// GetPlayersReady and Customisation need at least as many panels as there are players.
	/// </summary>
	public PlayerCustomisationPanel[] playerPanels;
	/// <summary>
	/// Rewritten every frame by CheckForReadyState with either a waiting message or a red warning.
	/// </summary>
	public Text customScreenStatusText;

	/// <summary>
	/// Audio vars.
	/// </summary>
	[Header("Audio")]
	public AudioClip soundMove; //change main menu mouse move sfx.
	public AudioClip soundSelect; //change main menu mouse click sfx.
	public AudioClip soundCancel; //change main click cancel sfx.
	/// <summary>
	/// Taken from this GameObject in Start; every menu sound is played through it with PlayOneShot.
	/// </summary>
	AudioSource aSource;

	/// <summary>
	/// The four manager references are looked up by type in Start. Start uses gameManager and
	/// musicManager straight away, so both must exist in the loaded scene before this component
	/// starts.
	/// </summary>
	PersistentGameManager gameManager;
	SinglePlayerManager singlePlayerManager;
	MusicManager musicManager;
	LevelLoader levelLoader;

	[HideInInspector]
	public Text tempText;

	/// <summary>
	/// One-frame input flags. Update clears them all first, then SetAxisInput sets them. At most
	/// one direction is set per frame, because SetAxisInput returns as soon as it finds one.
	/// </summary>
	bool pressingUp;
	bool pressingDown;
	bool pressingLeft;
	bool pressingRight;
	bool pressingSelect;
	bool pressingCancel;

	/// <summary>
	/// Set to true just before the first StartGame call and never cleared in this class. It is what
	/// stops a second StartGame once any game has been chosen.
	/// </summary>
	bool gameChosen;

	/// <summary>
	/// Main menu strings/holders.
	/// </summary>
	[Header("Main Menu Options")]
	public Sprite singlePlayerOn; //main menu '1-player' active sprite.
	public Sprite singlePlayerOff; //main menu '1-player' inactive sprite.
	public Sprite multiplayerOn; //main menu 'multiplayer' active sprite.
	public Sprite multiplayerOff; //main menu 'multiplayer' inactive sprite.
	public Sprite optionsOn; //main menu 'options' active sprite.
	public Sprite optionsOff; //main menu 'options' inactive sprite.
	public Sprite tutorialOn; //main menu 'tutorial' active sprite.
	public Sprite tutorialOff; //main menu 'tutorial' inactive sprite.
	public Sprite creditsOn; //main menu 'credits' active sprite.
	public Sprite creditsOff; //main menu 'credits' inactive sprite.
	public Sprite quitOn; //main menu 'quit' active sprite.
	public Sprite quitOff; //main menu 'quit' inactive sprite.
	/// <summary>
	/// If no image starts with its "On" sprite, none of the Main-state branches match and up, down
	/// and select do nothing.
	/// </summary>
	public Image imageSingle;
	public Image imageMulti;
	public Image imageOptions;
	public Image imageTutorial;
	public Image imageCredits;
	public Image imageQuit;
	/// <summary>
	/// Overwritten once a second by SetFooterText.
	/// </summary>
	public Text versionText;

	/// <summary>
	/// MultiPlayer menu strings/holders.
	/// </summary>
	[Header("MultiPlayer Menu Options")]
	public Sprite classicDeathmatchOn; //MP menu 'Classic DM' active sprite.
	public Sprite classicDeathmatchOff; //MP menu 'Classic DM' inactive sprite.
	public Sprite teamDeathmatchOn; //MP menu 'Team DM' active sprite.
	public Sprite teamDeathmatchOff; //MP menu 'Team DM' inactive sprite.
	public Sprite captureTheFlagOn; //MP menu 'CTF' active sprite.
	public Sprite captureTheFlagOff; //MP menu 'CTF' inactive sprite.
	public Sprite turkeyHuntOn; //MP menu 'turkey hunt' active sprite.
	public Sprite turkeyHuntOff; //MP menu 'turkey hunt' inactive sprite.
	public Sprite customBattleOn; //MP menu 'customBattle' active sprite.
	public Sprite customBattleOff; //MP menu 'customBattle' inactive sprite.
	public Image imageClassicDeathmatch;
	public Image imageTeamDeathmatch;
	public Image imageCaptureTheFlag;
	public Image imageTurkeyHunt;
	public Image imageCustomBattle;

	/// <summary>
	/// SinglePlayer menu strings/holders.
	/// </summary>
	[Header("SinglePlayer Menu Options")]
	public Sprite singleChallengeOn; //1P menu 'single challenge' active sprite.
	public Sprite singleChallengeOff; //1P menu 'single challenge' inactive sprite.
	public Sprite singleTurkeyOn; //1P menu 'single turkey' active sprite.
	public Sprite singleTurkeyOff; //1P menu 'single turkey' inactive sprite.
	public Image imageSingleChallenge;
	public Image imageSingleTurkey;

	//Changed to ChallengeLevels as 'levels' clashes with LevelSetup Class in Main. 20211108
	public ChallengeLevels[] challengeLevels;
	/// <summary>
	/// Per-level UI entry, serializable so Unity can fill it in the inspector. The orange label
	/// colour marks the selected level, and the four ints are indices of its neighbours in this
	/// same array.
	/// </summary>
	[System.Serializable]
	public class ChallengeLevels{
		public Image spriteRenderer; //.the image which to change (challenge sprite).
		public Text labelText; //.the text(sprite) to colour orange ui nav selection.
		[Header("UI")]
		public int up;
		public int down;
		public int left;
		public int right;
	}
	/// <summary>
	/// Icon per result. SetChallengeLevelIcons picks one by testing deaths, shots and clear time
	/// against the level's targets, where each stat at or under its target earns that star.
	/// </summary>
	public Sprite challenge_NoStars;
	public Sprite challenge_LifeStar;
	public Sprite challenge_SpeedStar;
	public Sprite challenge_AmmoStar;
	public Sprite challenge_LifeSpeedStar;
	public Sprite challenge_LifeAmmoStar;
	public Sprite challenge_SpeedAmmoStar;
	public Sprite challenge_AllStar;
	public Sprite challenge_AcedStar;
	/// <summary>
	/// Used for levels whose save entry is not unlocked; their label is also greyed.
	/// </summary>
	public Sprite challenge_Disabled;

	/// <summary>
	/// Options strings/holders.
	/// </summary>
	[Header("Options Menu Options")]
	public GameObject o_mainSelection;
	public Text o_screenRes; //the resolution selection.
	public Text o_screenMode; //the screen mode selection.
	public Text o_vsync; //the vsync selecion.
	public Text o_musicVol; //the music volume selection.
	public Text o_sfxVol; //the sfx volume selection.
	public Text o_mouseKey; //the mouse key selection.
	public Text o_applySettings; //the apply settings selection.
	public Text o_returnToMain; //the return to main menu selection.
	/// <summary>
	/// The highlighted options row; Update colours it orange each frame after resetting the rest to
	/// white. It also decides what left, right and select act on, and while the confirmation is
	/// open it holds either the Yes or the No text.
	/// </summary>
	Text o_currentSelection;

	/// <summary>
	/// Yes/No confirmation that appears after "apply settings" is selected; it opens with No
	/// highlighted.
	/// </summary>
	public GameObject o_confirm;
	public Text o_confirmYes; //the confirm yes selection.
	public Text o_confirmNo; //the confirm no selection.

	/// <summary>
	/// Custom game strings/holders.
	/// </summary>
	[Header("Custom Game Options")]
	public Text c_currentSelection;//the selected option = set
	public Text c_weaponChoice;
	public Text c_superChoice;
	public Image c_assaultRifle;
	public Image c_shotgun;
	public Image c_spreadCannon;
	public Image c_minigun;
	public Image c_flamethrower;
	public Image c_rocketLauncher;
	public Image c_bounceRifle;
	public Image c_sniperRifle;
	public Image c_TripleShotRifle;
	public Image c_gaussRifle;
	public Text c_environment;
	public Text c_rounds;
	public Text c_gameType;
	public Text c_suddenDeath;
	public Text c_roundTimer;
	public Text c_startGame;
	/// <summary>
	/// Weapon panel states. "Selected" means the cursor is on it, "On"/"Off" means the weapon is
	/// allowed/excluded, and SetCustomGameOptions reads the unselected On/Off pair into weapon
	/// isAllowed flags. The disabled sprite is forced on every gun panel when grenades only is
	/// chosen.
	/// </summary>
	public Sprite c_panel_selected_On;
	public Sprite c_panel_selected_Off;
	public Sprite c_panel_unSelected_On;
	public Sprite c_panel_unSelected_Off;
	public Sprite c_panel_disabled;
	/// <summary>
	/// Weapon captions. Update resets them to white every frame and turns them grey under grenades
	/// only.
	/// </summary>
	public Text[] c_weaponNames;
	/// <summary>
	/// Display labels for each custom option. SetCustomGameOptions turns the matching index into a
	/// value through fixed switch cases, so each array's order must match those cases; with the
	/// round list, for example, index 2 shows c_roundText[2] and sets seven rounds.
	/// </summary>
	public string[] c_weaponsText;
	public string[] c_superWeaponsText;
	public string[] c_environmentText;
	public string[] c_roundText;
	public string[] c_gameTypeText;
	public string[] c_deathmatchText;
	public string[] c_roundTimerText;

	/// <summary>
	/// Current position in each label array. Left and right change them with wrap-around, and
	/// Update and SetCustomGameOptions read them every frame, so each must stay inside its array's
	/// bounds.
	/// </summary>
	int i_weaponsText;
	int i_superWeaponsText;
	int i_environmentText;
	int i_roundText;
	int i_gameTypeText;
	int i_deathmatchText;
	int i_roundTimerText;

	/// <summary>
	/// Highlight colour, and also the selection marker. The challenge code finds the chosen level
	/// by testing a label's colour against this value, so selection depends on no other code
	/// painting labels this exact colour.
	/// </summary>
	Color32 orange = new Color32(255, 142, 0, 255);
	#endregion

	/// <summary>
	/// Formatted, Sorted, Managers / Active States / Player Prefs
	/// </summary>
	void Start()
	{
		// Started first and idles until Update hands it a transform to pulse.
		StartCoroutine(PulseObject());
		musicManager = FindObjectOfType<MusicManager>();
		musicManager.StopAllMusicAndStings();
		// Existing music and stings are stopped before the menu track is requested, so only the
		// menu track plays on entering this scene.
		musicManager.PlaySpecificMusic(MusicManager.MusicChoice.Menu);
		aSource = GetComponent<AudioSource>();

		singlePlayerManager = FindObjectOfType<SinglePlayerManager>();
		// The main menu is the entry state; Update's switch works from here.
		currentState = MenuState.Main;

		gameManager = FindObjectOfType<PersistentGameManager>();
		levelLoader = FindObjectOfType<LevelLoader>();
		// Starts polling player readiness at once, in every menu state. With nobody joined,
		// playersPlaying and playersReady are both 0 and the "more than one player" test keeps it
		// from starting a game.
		StartCoroutine(CheckForReadyState());
		// Clears every player's joined flag so no player begins joined; it needs gameManager,
		// found just above.
		ResetJoysticks();

		//set options strings and things based on players prefs
		o_currentSelection = o_screenRes;
		c_currentSelection = c_weaponChoice;

		// Resolution row shows the entry at the stored index, using that entry's ToString text
		// between arrows.
		o_screenRes.text = "< " + gameManager.resolutions[gameManager.currentResPosition].ToString() + " >";

		if (gameManager.fullscreen)
		{
			o_screenMode.text = "< Fullscreen >";
		}
		else
		{
			o_screenMode.text = "< Windowed >";
		}

		// vSync is stored as an int; only 1 reads as On, and any other value is shown as Off.
		if (gameManager.vSync == 1)
		{
			o_vsync.text = "< On >";
		}
		else
		{
			o_vsync.text = "< Off >";
		}

		if (gameManager.firstPlayerMouseControl)
		{
			o_mouseKey.text = "< Keyboard & Mouse >";
		}
		else
		{
			o_mouseKey.text = "< Gamepad >";
		}

		// Volumes run 0 to 1 and are shown as whole percentages, so 0.7 is displayed as "< 70% >".
		o_sfxVol.text = "< " + Mathf.Round(gameManager.sfxVol * 100) + "% >";
		o_musicVol.text = "< " + Mathf.Round(gameManager.musicVol * 100) + "% >";

		// Called after the option rows were filled from the current manager values.
		gameManager.TogglePauseGame(true);
		gameManager.ResetAllOptions();


		// Footer refresh runs for as long as this component's coroutines do.
		StartCoroutine(SetFooterText()); // start execute by a clock.
	}

	/// <summary>
	/// Displays the connected controllers in the footer, refreshed every second.
	/// Values in String Array match Rewired ControllerNames List.
	/// </summary>
	IEnumerator SetFooterText()
    {
        // Endless loop that waits one second between refreshes, so a gamepad plugged in or removed
        // shows up within about a second.
        while (true)
        {
			#region Controller List
			// Asks Rewired for the names of all joystick-type controllers it currently knows.
			string[] joyNames = ReInput.controllers.GetControllerNames(ControllerType.Joystick);
			string compiledNames = string.Empty;
			// A null or empty result falls through to the "No Gamepads Detected" text. With two
			// names A and B the loop builds "A, B".
			if (joyNames != null && joyNames.Length > 0)
			{
				for (int a = 0; a < joyNames.Length; a++)
				{
					// A separator (", ") goes between entries, not after the last one.
					if (a == joyNames.Length - 1)
					{
						compiledNames += joyNames[a];
					}
					else
					{
						compiledNames += joyNames[a] + ", ";
					}
				}
			}
            else
            {
				compiledNames = "No Gamepads Detected";
			}
			// The whole footer is rebuilt each time, so versionInfo can change while the menu is
			// open.
			versionText.text =  versionInfo + " -- Controllers Detected: " + compiledNames;
			yield return new WaitForSeconds(1.00f); // Seconds for text pause. Active Input Device Display.
			#endregion
        }
	}

	/// <summary>
	/// Sets the challenge level icons(icon reflecting individual level reached).
	/// </summary>
	void SetChallengeLevelIcons()
	{
		// Ends as the index of the last unlocked level, because each unlocked entry overwrites it.
		// If no level is unlocked it stays 0, and level 0 gets the orange highlight even though it
		// is locked.
		int currentSelection = 0;

		for (int i = 0; i < challengeLevels.Length; i++)
		{
			// Assumes saveData and levelSetup are at least as long as challengeLevels.
			if (singlePlayerManager.saveData[i].unlocked == false)
			{
				challengeLevels[i].spriteRenderer.sprite = challenge_Disabled;
				challengeLevels[i].labelText.color = Color.grey;
			}
			else
			{
				currentSelection = i;
				challengeLevels[i].labelText.color = Color.white;

				// The first seven branches test the three stats in every combination except "all
				// met". For example, deaths 2 against a target of 3, shots 50 against 40 and time
				// 90 against 120 meet the life and speed targets only, so the icon is
				// LifeSpeedStar.
				if (singlePlayerManager.saveData[i].myDeaths > singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots > singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime > singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_NoStars;
				}
				else if (singlePlayerManager.saveData[i].myDeaths <= singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots > singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime > singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_LifeStar;
				}
				else if (singlePlayerManager.saveData[i].myDeaths > singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots > singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime <= singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_SpeedStar;
				}
				else if (singlePlayerManager.saveData[i].myDeaths > singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots <= singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime > singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_AmmoStar;
				}
				else if (singlePlayerManager.saveData[i].myDeaths <= singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots > singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime <= singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_LifeSpeedStar;
				}
				else if (singlePlayerManager.saveData[i].myDeaths > singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots <= singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime <= singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_SpeedAmmoStar;
				}
				else if (singlePlayerManager.saveData[i].myDeaths <= singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots <= singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime > singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_LifeAmmoStar;
				}
				else if (!singlePlayerManager.saveData[i].aced && singlePlayerManager.saveData[i].myDeaths <= singlePlayerManager.levelSetup[i].targetDeaths && singlePlayerManager.saveData[i].myShots <= singlePlayerManager.levelSetup[i].targetShots &&
					singlePlayerManager.saveData[i].myClearTime <= singlePlayerManager.levelSetup[i].targetClearTime)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_AllStar;
				}
				else if (singlePlayerManager.saveData[i].aced)
				{
					challengeLevels[i].spriteRenderer.sprite = challenge_AcedStar;
				}
			}
		}

		// Orange is the selection marker that the challenge navigation and Update's pulse lookup
		// search for.
		challengeLevels[currentSelection].labelText.color = orange;
	}

	/// <summary>
	/// Used as custom axis so that the button is only pressed once per axis input.
	/// </summary>
	void SetAxisInput()
	{
		// Checks each Rewired player in turn, so the first player found pushing a direction wins
		// that frame.
		for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
		{
			Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);

			// One repeat timer shared by all players. Holding right from 1.00 s registers at once
			// and again only after 1.15 s, so a held stick steps about every 0.15 s instead of
			// every frame.
			if (Time.time > lastInputTime + timeBetweenAxisInputs)
			{
				Vector2 inputValue = new Vector2(player.GetAxis("UI_Horizontal"), player.GetAxis("UI_Vertical"));

				/// <summary>
				/// The following lines:
				/// Directional Input Mapping to Axis and Buttons.
				/// </summary>

				if (inputValue.x >= 0.9f || player.GetButton("UI_Right"))	//Right Axis
				{
					pressingRight = true;
					lastInputTime = Time.time;
					return;
				}
				else if (inputValue.x <= -0.9f || player.GetButton("UI_Left"))//Left Axis
				{
					pressingLeft = true;
					lastInputTime = Time.time;
					return;
				}
				else if (inputValue.y >= 0.9f || player.GetButton("UI_Up"))//Up Axis
				{
					pressingUp = true;
					lastInputTime = Time.time;
					return;
				}
				else if (inputValue.y <= -0.9f || player.GetButton("UI_Down"))//Down Axis
				{
					pressingDown = true;
					lastInputTime = Time.time;
					return;
				}
			}

			// Select and cancel are read on the press edge and are not rate limited, but they are
			// ignored while a level is loading so a load cannot be interrupted or started twice
			// from the menu.
			if (!levelLoader.loadingLevel)
			{
				if (player.GetButtonDown("UI_Select"))
				{
					pressingSelect = true;
				}
				if (player.GetButtonDown("UI_Cancel"))
				{
					pressingCancel = true;
				}
			}
		}
	}

	/// <summary>
	/// Time of the last accepted menu direction, shared by all players.
	/// </summary>
	float lastInputTime;
	/// <summary>
	/// Also used as the per-player repeat delay on the customisation screen.
	/// </summary>
	float timeBetweenAxisInputs = 0.15f;

	/// <summary>
	/// Transform of the highlighted challenge icon. Update sets it each frame and PulseObject
	/// scales it.
	/// </summary>
	Transform objectToPulse;

	/// <summary>
	/// Scales the Object up and down.
	/// </summary>
	IEnumerator PulseObject()
	{
		// The swing direction is kept across frames, so switching to another icon continues the
		// swing in the same direction.
		bool goingUp = true;
		while (true)
		{
			//Everything enclosed is IsActive / IsTrue only if objToPulse is ENABLED|INITIALIZED
			if (objectToPulse != null)
			{
				//If going up
				while (goingUp)
				{
					// Grows by 0.01 per frame with no time scaling. From 1.0 it passes 1.05 after
					// about six frames, then shrinks to below 0.95 in about eleven, so the pulse
					// speed follows the frame rate.
					objectToPulse.localScale = new Vector3(objectToPulse.localScale.x + 0.01f, objectToPulse.localScale.y + 0.01f, 1);

					if (objectToPulse.localScale.x > 1.05f)
					{
						goingUp = false;
					}

					// Waits one frame between steps so the change shows as animation rather than a
					// single jump.
					yield return null;
				}

				while (!goingUp)
				{
					objectToPulse.localScale = new Vector3(objectToPulse.localScale.x - 0.01f, objectToPulse.localScale.y - 0.01f, 1);

					if (objectToPulse.localScale.x < 0.95f)
					{
						goingUp = true;
					}

					yield return null;
				}
			}

			// Waits a frame while there is nothing to pulse; without this yield the endless loop
			// would never return control and would freeze the game.
			yield return null;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Clears the previous frame's flags so each input acts for exactly one frame.
		pressingUp = false;
		pressingDown = false;
		pressingLeft = false;
		pressingRight = false;
		pressingSelect = false;
		pressingCancel = false;

		SetAxisInput();

		/// <summary>
		/// Changes all strings in each menu back to white unless they are highlighted already.
		/// </summary>
		#region Change Text Colours (Orange to White)
		o_screenRes.color = Color.white;
		o_screenMode.color = Color.white;
		o_musicVol.color = Color.white;
		o_sfxVol.color = Color.white;
		o_mouseKey.color = Color.white;
		o_applySettings.color = Color.white;
		o_returnToMain.color = Color.white;
		o_vsync.color = Color.white;

		o_confirmNo.color = Color.white;
		o_confirmYes.color = Color.white;

		o_currentSelection.color = orange;

		c_weaponChoice.color = Color.white;
		c_superChoice.color = Color.white;

		c_environment.color = Color.white;
		c_rounds.color = Color.white;
		c_gameType.color = Color.white;
		c_suddenDeath.color = Color.white;
		c_roundTimer.color = Color.white;
		c_startGame.color = Color.white;

		// Custom game rows are rebuilt from the indices each frame. A change made by left or right
		// below appears on the next frame.
		c_weaponChoice.text = "< " + c_weaponsText[i_weaponsText] + " >";
		c_superChoice.text = "< " + c_superWeaponsText[i_superWeaponsText] + " >";
		c_environment.text = "< " + c_environmentText[i_environmentText] + " >";
		c_rounds.text = "< " + c_roundText[i_roundText] + " >";
		c_gameType.text = "< " + c_gameTypeText[i_gameTypeText] + " >";
		c_suddenDeath.text = "< " + c_deathmatchText[i_deathmatchText] + " >";
		c_roundTimer.text = "< " + c_roundTimerText[i_roundTimerText] + " >";
		#endregion

		/// <summary>
		/// gets which child object has active orange text(usually the currentSelected Player) and sets the object to pulse (scale)
		/// </summary>
		#region Orange Text Detection(SP Level Select)
		for (int i = 0; i < challengeLevels.Length; i++)
		{
			if (challengeLevels[i].labelText.color == orange)
			{
				objectToPulse = challengeLevels[i].spriteRenderer.transform;
			}
			else
			{
				//resets scale of all non-current selected objects.
				challengeLevels[i].spriteRenderer.transform.localScale = new Vector3(1, 1, 1);
			}
		}
		#endregion

		/// <summary>
		/// if the weapon name is orange, set it to white
		/// set weapon name to orange, which ever one is selected later
		/// set image to the correct state depending on the disabled state and selection state
		/// sets the 'disabled state' of weapons..
		/// </summary>
		#region Weapon Highlighting
		for (int i = 0; i < c_weaponNames.Length; i++)
		{
			// Weapon captions start white each frame; the grenades-only check below can grey them.
			c_weaponNames[i].color = Color.white;
		}

		// While on the custom game screen the chosen options are written to gameManager every
		// frame. The weaponsAllowed value read next therefore reflects the previous frame's weapon
		// choice.
		if (currentState == MenuState.CustomGame)
		{
			SetCustomGameOptions();
		}

		// Under grenades only every gun panel is forced to the disabled sprite every frame. Once
		// the choice changes, the else branch turns any disabled panel back to allowed and
		// unselected, so earlier on/off picks are not restored.
		if (gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.GrenadesOnly)
		{
			//Weapons that have no associated grenade class.
			c_assaultRifle.sprite = c_panel_disabled;
			c_shotgun.sprite = c_panel_disabled;
			c_spreadCannon.sprite = c_panel_disabled;
			c_minigun.sprite = c_panel_disabled;
			c_flamethrower.sprite = c_panel_disabled;
			c_rocketLauncher.sprite = c_panel_disabled;
			c_bounceRifle.sprite = c_panel_disabled;
			c_sniperRifle.sprite = c_panel_disabled;
			c_TripleShotRifle.sprite = c_panel_disabled;
			c_gaussRifle.sprite = c_panel_disabled;

			for (int i = 0; i < c_weaponNames.Length; i++)
			{
				c_weaponNames[i].color = Color.grey;
			}
		}
		else
		{
			if (c_assaultRifle.sprite == c_panel_disabled)
			{
				c_assaultRifle.sprite = c_panel_unSelected_On;
			}
			if (c_shotgun.sprite == c_panel_disabled)
			{
				c_shotgun.sprite = c_panel_unSelected_On;
			}
			if (c_spreadCannon.sprite == c_panel_disabled)
			{
				c_spreadCannon.sprite = c_panel_unSelected_On;
			}
			if (c_minigun.sprite == c_panel_disabled)
			{
				c_minigun.sprite = c_panel_unSelected_On;
			}
			if (c_flamethrower.sprite == c_panel_disabled)
			{
				c_flamethrower.sprite = c_panel_unSelected_On;
			}
			if (c_rocketLauncher.sprite == c_panel_disabled)
			{
				c_rocketLauncher.sprite = c_panel_unSelected_On;
			}
			if (c_bounceRifle.sprite == c_panel_disabled)
			{
				c_bounceRifle.sprite = c_panel_unSelected_On;
			}
			if (c_sniperRifle.sprite == c_panel_disabled)
			{
				c_sniperRifle.sprite = c_panel_unSelected_On;
			}
			if (c_TripleShotRifle.sprite == c_panel_disabled)
			{
				c_TripleShotRifle.sprite = c_panel_unSelected_On;
			}
			if (c_gaussRifle.sprite == c_panel_disabled)
			{
				c_gaussRifle.sprite = c_panel_unSelected_On;
			}
		}

		//If gameType is of type CTF
		if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)
		{
			c_roundTimer.color = Color.grey;
			c_suddenDeath.color = Color.grey;

		}
		else
		{
			c_roundTimer.color = Color.white;
			c_suddenDeath.color = Color.white;
		}

		if (!gameManager.suddenDeath)
		{
			c_roundTimer.color = Color.grey;
		}
		#endregion

		// Null while the cursor is on a weapon panel, in which case no text row is highlighted.
		if (c_currentSelection != null)
		{
			c_currentSelection.color = orange;
		}

		switch (currentState)
		{
			case MenuState.Main:
				// The action is chosen by which entry shows its "On" sprite. The break inside each
				// branch leaves the whole switch, so direction checks are skipped that frame.
				if (pressingSelect)
				{
					aSource.PlayOneShot(soundSelect);
					if (imageSingle.sprite == singlePlayerOn)
					{
						MenuMain.SetActive(false);
						SetChallengeLevelIcons();
						MenuSingleplayer.SetActive(true);
						currentState = MenuState.SinglePlayer;
						break;
					}
					else if (imageMulti.sprite == multiplayerOn)
					{
						MenuMultiplayer.SetActive(true);
						MenuMain.SetActive(false);
						currentState = MenuState.Multiplayer;
						break;
					}
					else if (imageTutorial.sprite == tutorialOn)
					{
						MenuTutorial.SetActive(true);
						MenuMain.SetActive(false);

						// The tutorial starts at once through the same once-only guard.
						// currentState is left as Main.
						if (!gameChosen)
						{
							gameChosen = true;
							// The second, third and fifth arguments hold the places where other
							// calls pass a scene index, a player count and a challenge level
							// index.
							gameManager.StartGame(PersistentGameManager.GameType.Tutorial, 0, 1, true, 0);
						}
						break;
					}
					else if (imageOptions.sprite == optionsOn)
					{
						MenuMain.SetActive(false);
						MenuOptions.SetActive(true);
						currentState = MenuState.Options;
						break;
					}
					else if (imageCredits.sprite == creditsOn)
					{
						MenuMain.SetActive(false);
						MenuCredits.SetActive(true);
						currentState = MenuState.Credits;
						break;
					}
					else if (imageQuit.sprite == quitOn)
					{
						// Ends a built player; inside the Unity editor Application.Quit does
						// nothing.
						Application.Quit();
					}
				}

				// Moving up goes Quit, Credits, Tutorial, Options, Multiplayer, Single Player, and
				// wraps from Single Player to Quit. Each branch sets all six sprites, so exactly
				// one entry is "On" afterwards.
				if (pressingUp)
				{
					aSource.PlayOneShot(soundMove);
					if (imageSingle.sprite == singlePlayerOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOn;
					}
					else if (imageMulti.sprite == multiplayerOn)
					{
						imageSingle.sprite = singlePlayerOn;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageOptions.sprite == optionsOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOn;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageTutorial.sprite == tutorialOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOn;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageCredits.sprite == creditsOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOn;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageQuit.sprite == quitOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOn;
						imageQuit.sprite = quitOff;
					}
				}

				// Moving down runs the same order in reverse and wraps from Quit back to Single
				// Player.
				if (pressingDown)
				{
					aSource.PlayOneShot(soundMove);
					if (imageSingle.sprite == singlePlayerOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOn;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageMulti.sprite == multiplayerOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOn;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageOptions.sprite == optionsOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOn;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
					else if (imageTutorial.sprite == tutorialOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOn;
						imageQuit.sprite = quitOff;
					}
					else if (imageCredits.sprite == creditsOn)
					{
						imageSingle.sprite = singlePlayerOff;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOn;
					}
					else if (imageQuit.sprite == quitOn)
					{
						imageSingle.sprite = singlePlayerOn;
						imageMulti.sprite = multiplayerOff;
						imageOptions.sprite = optionsOff;
						imageTutorial.sprite = tutorialOff;
						imageCredits.sprite = creditsOff;
						imageQuit.sprite = quitOff;
					}
				}

				break;

			case MenuState.SinglePlayer:
				// Cancel is checked first, so a frame with cancel ignores select and directions
				// here.
				if (pressingCancel)
				{
					aSource.PlayOneShot(soundCancel);
					MenuMain.SetActive(true);
					MenuSingleplayer.SetActive(false);
					currentState = MenuState.Main;
				}
				else
				{
					if (pressingSelect)
					{
						// The icons are refreshed on entry so they reflect the latest save data,
						// which also puts the highlight on the last unlocked level.
						if (imageSingleChallenge.sprite == singleChallengeOn)
						{
							aSource.PlayOneShot(soundSelect);
							SetChallengeLevelIcons();

							MenuSingleChallenge.SetActive(true);
							MenuSingleplayer.SetActive(false);

							currentState = MenuState.SinglePlayerChallenge;
							break;
						}
						else if (imageSingleTurkey.sprite == singleTurkeyOn)
						{
							// The game type is stored first because StartGame below is passed
							// gameManager.gameType.
							gameManager.gameType = PersistentGameManager.GameType.TurkeySingle;

							MenuSingleplayer.SetActive(false);

							if (!gameChosen)
							{
								aSource.PlayOneShot(soundSelect);
								gameChosen = true;
								gameManager.StartGame(gameManager.gameType, 0, 1, true, 0);
							}
							// Shown after StartGame, so the loading screen reads the new load.
							MenuLoadingScreen.SetActive(true);
							break;
						}
					}

					// With only two entries, up and down do the same swap.
					if (pressingUp)
					{
						aSource.PlayOneShot(soundMove);
						if (imageSingleChallenge.sprite == singleChallengeOn)
						{
							imageSingleChallenge.sprite = singleChallengeOff;
							imageSingleTurkey.sprite = singleTurkeyOn;
						}
						else if (imageSingleTurkey.sprite == singleTurkeyOn)
						{
							imageSingleChallenge.sprite = singleChallengeOn;
							imageSingleTurkey.sprite = singleTurkeyOff;
						}
					}

					if (pressingDown)
					{
						aSource.PlayOneShot(soundMove);
						if (imageSingleChallenge.sprite == singleChallengeOn)
						{
							imageSingleChallenge.sprite = singleChallengeOff;
							imageSingleTurkey.sprite = singleTurkeyOn;
						}
						else if (imageSingleTurkey.sprite == singleTurkeyOn)
						{
							imageSingleChallenge.sprite = singleChallengeOn;
							imageSingleTurkey.sprite = singleTurkeyOff;
						}
					}
				}
				break;

			case MenuState.SinglePlayerChallenge:
				// Cancel returns to the single-player list and leaves the challenge highlight
				// where it was.
				if (pressingCancel)
				{
					aSource.PlayOneShot(soundCancel);
					MenuSingleChallenge.SetActive(false);
					MenuSingleplayer.SetActive(true);
					currentState = MenuState.SinglePlayer;
				}
				else
				{
					if (pressingSelect)
					{
						aSource.PlayOneShot(soundSelect);
						// The first orange label is taken as the chosen level. Navigation only
						// moves orange onto unlocked levels, but SetChallengeLevelIcons can put it
						// on locked level 0 when nothing is unlocked.
						for (int i = 0; i < challengeLevels.Length; i++)
						{
							if (challengeLevels[i].labelText.color == orange) //has to be unlocked to get in here
							{
								if (!gameChosen)
								{
									gameChosen = true;

									MenuSingleChallenge.SetActive(false);

									// Loads the level's scene index from levelSetup and passes the
									// level's own index as the last argument.
									gameManager.StartGame(PersistentGameManager.GameType.SinglePlayer, singlePlayerManager.levelSetup[i].sceneIndex, 1, true, i);
									MenuLoadingScreen.SetActive(true);

									// Only the first challenge level adds the challenge tutorial
									// screen to the loading screen.
									if (i == 0)
									{
										MenuLoadingScreen.GetComponent<LoadingScreen>().ShowTutorialScreen(LoadingScreen.TutorialScreens.SinglePlayerChallenge);
									}

									// Stops the search once a game has started; if gameChosen was
									// already true the loop simply finds nothing to do.
									break;
								}
							}
						}
					}
					else if (pressingUp)
					{
						aSource.PlayOneShot(soundMove);
						for (int i = 0; i < challengeLevels.Length; i++)
						{
							if (challengeLevels[i].labelText.color == orange && singlePlayerManager.saveData[challengeLevels[i].up].unlocked)
							{
								challengeLevels[i].labelText.color = Color.white;
								challengeLevels[challengeLevels[i].up].labelText.color = orange;
								break;
							}
						}
					}
					else if (pressingDown)
					{
						// Same one-step move using the down neighbour.
						aSource.PlayOneShot(soundMove);
						for (int i = 0; i < challengeLevels.Length; i++)
						{
							if (challengeLevels[i].labelText.color == orange && singlePlayerManager.saveData[challengeLevels[i].down].unlocked)
							{
								challengeLevels[i].labelText.color = Color.white;
								challengeLevels[challengeLevels[i].down].labelText.color = orange;
								break;
							}
						}
					}
					else if (pressingLeft)
					{
						// Same one-step move using the left neighbour.
						aSource.PlayOneShot(soundMove);
						for (int i = 0; i < challengeLevels.Length; i++)
						{
							if (challengeLevels[i].labelText.color == orange && singlePlayerManager.saveData[challengeLevels[i].left].unlocked)
							{
								challengeLevels[i].labelText.color = Color.white;
								challengeLevels[challengeLevels[i].left].labelText.color = orange;
								break;
							}
						}
					}
					else if (pressingRight)
					{
						// Same one-step move using the right neighbour.
						aSource.PlayOneShot(soundMove);
						for (int i = 0; i < challengeLevels.Length; i++)
						{
							if (challengeLevels[i].labelText.color == orange && singlePlayerManager.saveData[challengeLevels[i].right].unlocked)
							{
								challengeLevels[i].labelText.color = Color.white;
								challengeLevels[challengeLevels[i].right].labelText.color = orange;
								break;
							}
						}
					}

				}
				break;

			case MenuState.Multiplayer:
				// Cancel returns to the main menu without changing the highlighted mode.
				if (pressingCancel)
				{
					aSource.PlayOneShot(soundCancel);
					MenuMultiplayer.SetActive(false);
					MenuMain.SetActive(true);
					currentState = MenuState.Main;
				}
				else
				{
					if (pressingSelect)
					{
						aSource.PlayOneShot(soundSelect);
						// Each standard mode records its game type, resets defaults and opens the
						// player customisation screen, where CheckForReadyState and Customisation
						// take over.
						if (imageClassicDeathmatch.sprite == classicDeathmatchOn)
						{
							MenuMultiplayer.SetActive(false);
							MenuCustomisation.SetActive(true);
							gameManager.gameType = PersistentGameManager.GameType.ClassicDeathmatch;
							gameManager.SetDefaultOptions();
							currentState = MenuState.Customisation;
						}
						else if (imageTeamDeathmatch.sprite == teamDeathmatchOn)
						{
							MenuMultiplayer.SetActive(false);
							MenuCustomisation.SetActive(true);
							gameManager.gameType = PersistentGameManager.GameType.TeamDeathmatch;
							gameManager.SetDefaultOptions();
							// Assigned after SetDefaultOptions, so this value is the one left in
							// place for the team modes.
							gameManager.friendlyFireAllowed = false;
							currentState = MenuState.Customisation;
						}
						else if (imageCaptureTheFlag.sprite == captureTheFlagOn)
						{
							MenuMultiplayer.SetActive(false);
							MenuCustomisation.SetActive(true);
							gameManager.gameType = PersistentGameManager.GameType.CatpureTheFlag;
							gameManager.SetDefaultOptions();
							gameManager.friendlyFireAllowed = false;
							currentState = MenuState.Customisation;
						}
						else if (imageTurkeyHunt.sprite == turkeyHuntOn)
						{
							MenuMultiplayer.SetActive(false);
							MenuCustomisation.SetActive(true);
							gameManager.gameType = PersistentGameManager.GameType.TurkeyHunt;
							gameManager.SetDefaultOptions();
							currentState = MenuState.Customisation;
						}
						else if (imageCustomBattle.sprite == customBattleOn)
						{
							// Custom battle sets no game type here; on the custom game screen
							// SetCustomGameOptions sets it every frame from i_gameTypeText.
							MenuMultiplayer.SetActive(false);
							MenuCustomGame.SetActive(true);
							gameManager.SetDefaultOptions();
							currentState = MenuState.CustomGame;
						}
					}

					else if (pressingUp)
					{
						// Up moves through Classic, Team, Capture the Flag, Turkey Hunt and Custom
						// Battle in reverse order, wrapping from Classic to Custom Battle. Each
						// branch sets all five sprites, so one stays "On".
						aSource.PlayOneShot(soundMove);
						if (imageClassicDeathmatch.sprite == classicDeathmatchOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOn;
						}
						else if (imageTeamDeathmatch.sprite == teamDeathmatchOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOn;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOff;
						}
						else if (imageCaptureTheFlag.sprite == captureTheFlagOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOn;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOff;
						}
						else if (imageTurkeyHunt.sprite == turkeyHuntOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOn;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOff;
						}
						else if (imageCustomBattle.sprite == customBattleOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOn;
							imageCustomBattle.sprite = customBattleOff;
						}
					}

					else if (pressingDown)
					{
						// Down runs the same order forward and wraps from Custom Battle to
						// Classic.
						aSource.PlayOneShot(soundMove);
						if (imageClassicDeathmatch.sprite == classicDeathmatchOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOn;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOff;
						}
						else if (imageTeamDeathmatch.sprite == teamDeathmatchOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOn;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOff;
						}
						else if (imageCaptureTheFlag.sprite == captureTheFlagOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOn;
							imageCustomBattle.sprite = customBattleOff;
						}
						else if (imageTurkeyHunt.sprite == turkeyHuntOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOff;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOn;
						}
						else if (imageCustomBattle.sprite == customBattleOn)
						{
							imageClassicDeathmatch.sprite = classicDeathmatchOn;
							imageTeamDeathmatch.sprite = teamDeathmatchOff;
							imageCaptureTheFlag.sprite = captureTheFlagOff;
							imageTurkeyHunt.sprite = turkeyHuntOff;
							imageCustomBattle.sprite = customBattleOff;
						}
					}
				}
				break;

			case MenuState.Options:
				// Cancel leaves without calling ApplyAllSettings. Values already changed with left
				// or right stay in the gameManager fields, because those edits are written there
				// directly.
				if (pressingCancel)
				{
					aSource.PlayOneShot(soundCancel);
					MenuOptions.SetActive(false);
					MenuMain.SetActive(true);
					currentState = MenuState.Main;
				}
				else
				{
					if (pressingSelect)
					{
						aSource.PlayOneShot(soundSelect);
						// Apply does not save at once: it swaps to the confirmation with No
						// highlighted. No closes it and Yes applies, each returning the cursor to
						// the resolution row.
						if (o_currentSelection == o_applySettings)
						{
							o_mainSelection.SetActive(false);
							o_confirm.SetActive(true);
							o_currentSelection = o_confirmNo;
						}
						else if (o_currentSelection == o_confirmNo)
						{
							o_mainSelection.SetActive(true);
							o_confirm.SetActive(false);
							o_currentSelection = o_screenRes;
						}
						else if (o_currentSelection == o_confirmYes)
						{
							o_mainSelection.SetActive(true);
							o_confirm.SetActive(false);
							o_currentSelection = o_screenRes;

							MenuOptions.SetActive(false);
							MenuMain.SetActive(true);
							currentState = MenuState.Main;

							// The only call to ApplyAllSettings in this class.
							gameManager.ApplyAllSettings();
						}
						else if (o_currentSelection == o_returnToMain)
						{
							MenuOptions.SetActive(false);
							MenuMain.SetActive(true);
							currentState = MenuState.Main;
						}
					}

					else if (pressingUp)
					{
						// Rows run resolution, screen mode, vsync, SFX, music, input, apply,
						// return, and wrap at both ends. While the confirmation is open the
						// current selection is Yes or No, which no branch matches, so up and down
						// do nothing.
						aSource.PlayOneShot(soundMove);
						if (o_currentSelection == o_screenRes)
						{
							o_currentSelection = o_returnToMain;
						}
						else if (o_currentSelection == o_screenMode)
						{
							o_currentSelection = o_screenRes;
						}
						else if (o_currentSelection == o_vsync)
						{
							o_currentSelection = o_screenMode;
						}
						else if (o_currentSelection == o_sfxVol)
						{
							o_currentSelection = o_vsync;
						}
						else if (o_currentSelection == o_musicVol)
						{
							o_currentSelection = o_sfxVol;
						}
						else if (o_currentSelection == o_mouseKey)
						{
							o_currentSelection = o_musicVol;
						}
						else if (o_currentSelection == o_applySettings)
						{
							o_currentSelection = o_mouseKey;
						}
						else if (o_currentSelection == o_returnToMain)
						{
							o_currentSelection = o_applySettings;
						}
					}

					else if (pressingDown)
					{
						// Down runs the same row order forward and wraps from return back to
						// resolution.
						aSource.PlayOneShot(soundMove);
						if (o_currentSelection == o_screenRes)
						{
							o_currentSelection = o_screenMode;
						}
						else if (o_currentSelection == o_screenMode)
						{
							o_currentSelection = o_vsync;
						}
						else if (o_currentSelection == o_vsync)
						{
							o_currentSelection = o_sfxVol;
						}
						else if (o_currentSelection == o_sfxVol)
						{
							o_currentSelection = o_musicVol;
						}
						else if (o_currentSelection == o_musicVol)
						{
							o_currentSelection = o_mouseKey;
						}
						else if (o_currentSelection == o_mouseKey)
						{
							o_currentSelection = o_applySettings;
						}
						else if (o_currentSelection == o_applySettings)
						{
							o_currentSelection = o_returnToMain;
						}
						else if (o_currentSelection == o_returnToMain)
						{
							o_currentSelection = o_screenRes;
						}
					}

					else if (pressingLeft)
					{
						// Yes sits left of No, so left moves from No to Yes and right moves back.
						// On the value rows, left steps or toggles the setting.
						aSource.PlayOneShot(soundMove);
						if (o_currentSelection == o_confirmNo)
						{
							o_currentSelection = o_confirmYes;
						}
						else if (o_currentSelection == o_screenRes)
						{
							// Steps to the previous resolution and wraps from index 0 to the last
							// entry.
							gameManager.currentResPosition--;
							if (gameManager.currentResPosition < 0)
							{
								gameManager.currentResPosition = gameManager.resolutions.Length - 1;
							}

							o_currentSelection.text = "< " + gameManager.resolutions[gameManager.currentResPosition].ToString() + " >";
						}
						else if (o_currentSelection == o_screenMode)
						{
							// Two-state settings toggle on either left or right.
							gameManager.fullscreen = !gameManager.fullscreen;

							if (gameManager.fullscreen)
							{
								o_screenMode.text = "< Fullscreen >";
							}
							else
							{
								o_screenMode.text = "< Windowed >";
							}
						}
						else if (o_currentSelection == o_mouseKey)
						{
							gameManager.firstPlayerMouseControl = !gameManager.firstPlayerMouseControl;

							if (gameManager.firstPlayerMouseControl) o_mouseKey.text = "< Keyboard & Mouse >";
							else o_mouseKey.text = "< Gamepad >";
						}
						else if (o_currentSelection == o_vsync)
						{
							// Any vSync value other than 1 is treated as off and becomes 1.
							if (gameManager.vSync == 1)
							{
								gameManager.vSync = 0;
								o_currentSelection.text = "< Off >";
							}
							else
							{
								gameManager.vSync = 1;
								o_currentSelection.text = "< On >";
							}
						}

						else if (o_currentSelection == o_sfxVol)
						{
							// Lowers in 0.1 steps and clamps at 0. The float steps are not exact,
							// so 0.3 minus 0.1 can give 0.1999, which the rounded label still
							// shows as 20%.
							gameManager.sfxVol -= 0.1f;

							if (gameManager.sfxVol < 0)
							{
								gameManager.sfxVol = 0;
							}

							o_currentSelection.text = "< " + Mathf.Round(gameManager.sfxVol * 100) + "% >";
						}

						else if (o_currentSelection == o_musicVol)
						{
							gameManager.musicVol -= 0.1f;

							if (gameManager.musicVol < 0)
							{
								gameManager.musicVol = 0;
							}

							o_currentSelection.text = "< " + Mathf.Round(gameManager.musicVol * 100) + "% >";
						}
					}

					else if (pressingRight)
					{
						aSource.PlayOneShot(soundMove);
						if (o_currentSelection == o_confirmYes)
						{
							o_currentSelection = o_confirmNo;
						}
						else if (o_currentSelection == o_screenRes)
						{
							// Steps to the next resolution and wraps from the last entry back to
							// 0.
							gameManager.currentResPosition++;
							if (gameManager.currentResPosition > gameManager.resolutions.Length - 1)
							{
								gameManager.currentResPosition = 0;
							}

							o_currentSelection.text = "< " + gameManager.resolutions[gameManager.currentResPosition].ToString() + " >";
						}
						else if (o_currentSelection == o_screenMode)
						{
							gameManager.fullscreen = !gameManager.fullscreen;

							if (gameManager.fullscreen)
							{
								o_screenMode.text = "< Fullscreen >";
							}
							else
							{
								o_screenMode.text = "< Windowed >";
							}
						}
						else if (o_currentSelection == o_mouseKey)
						{
							gameManager.firstPlayerMouseControl = !gameManager.firstPlayerMouseControl;

							if (gameManager.firstPlayerMouseControl) o_mouseKey.text = "< Keyboard & Mouse >";
							else o_mouseKey.text = "< Gamepad >";
						}
						else if (o_currentSelection == o_vsync)
						{
							if (gameManager.vSync == 1)
							{
								gameManager.vSync = 0;
								o_currentSelection.text = "< Off >";
							}
							else
							{
								gameManager.vSync = 1;
								o_currentSelection.text = "< On >";
							}
						}
						else if (o_currentSelection == o_sfxVol)
						{
							// Raises in 0.1 steps and clamps at 1, which is shown as 100%.
							gameManager.sfxVol += 0.1f;

							if (gameManager.sfxVol > 1)
							{
								gameManager.sfxVol = 1;
							}

							o_currentSelection.text = "< " + Mathf.Round(gameManager.sfxVol * 100) + "% >";
						}
						else if (o_currentSelection == o_musicVol)
						{
							gameManager.musicVol += 0.1f;

							if (gameManager.musicVol > 1)
							{
								gameManager.musicVol = 1;
							}

							o_currentSelection.text = "< " + Mathf.Round(gameManager.musicVol * 100) + "% >";
						}
					}
				}
				break;

			case MenuState.Credits:
				// The credits screen reacts only to cancel.
				if (pressingCancel)
				{
					aSource.PlayOneShot(soundCancel);
					MenuCredits.SetActive(false);
					MenuMain.SetActive(true);
					currentState = MenuState.Main;
				}
				break;

			case MenuState.Customisation:
				// Player joining and per-player panel input are handled there instead of by the
				// shared flags.
				Customisation();
				break;
			case MenuState.Tutorial:

				break;
			case MenuState.CustomGame:
				// Text rows run weapon choice, super choice, a two-column weapon grid,
				// environment, rounds, game type, sudden death, round timer and start. Up from
				// weapon choice wraps to start, and up from start skips rows that are greyed in
				// the current mode.
				if (pressingUp)
				{
					if (c_currentSelection == c_weaponChoice)
					{
						c_currentSelection = c_startGame;
					}
					else if (c_currentSelection == c_startGame)
					{
						if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)
						{
							c_currentSelection = c_gameType;
						}
						else
						{
							if (gameManager.suddenDeath)
							{
								c_currentSelection = c_roundTimer;
							}
							else
							{
								c_currentSelection = c_suddenDeath;
							}
						}
					}
					else if (c_currentSelection == c_roundTimer)
					{
						c_currentSelection = c_suddenDeath;
					}
					else if (c_currentSelection == c_suddenDeath)
					{
						c_currentSelection = c_gameType;
					}
					else if (c_currentSelection == c_gameType)
					{
						c_currentSelection = c_rounds;
					}
					else if (c_currentSelection == c_rounds)
					{
						c_currentSelection = c_environment;
					}
					else if (c_currentSelection == c_environment && (gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.All || gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.GunsOnly))
					{
						c_currentSelection = null;
						// Only unselected panels switch to their selected versions, and each keeps
						// its allowed/excluded half.
						if (c_TripleShotRifle.sprite == c_panel_unSelected_Off)
						{
							c_TripleShotRifle.sprite = c_panel_selected_Off;
						}
						else if (c_TripleShotRifle.sprite == c_panel_unSelected_On)
						{
							c_TripleShotRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_currentSelection == c_environment && gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.GrenadesOnly)
					{
						// Under grenades only the grid is disabled, so navigation jumps straight
						// past it.
						c_currentSelection = c_superChoice;
					}
					else if (c_currentSelection == c_superChoice)
					{
						c_currentSelection = c_weaponChoice;
					}
					else if (c_TripleShotRifle.sprite == c_panel_selected_Off || c_TripleShotRifle.sprite == c_panel_selected_On)
					{
						// Only one of these two lines can fire: after the first, the sprite is an
						// unselected one, which the second does not match.
						if (c_TripleShotRifle.sprite == c_panel_selected_Off) c_TripleShotRifle.sprite = c_panel_unSelected_Off;
						if (c_TripleShotRifle.sprite == c_panel_selected_On) c_TripleShotRifle.sprite = c_panel_unSelected_On;

						if (c_bounceRifle.sprite == c_panel_unSelected_Off)
						{
							c_bounceRifle.sprite = c_panel_selected_Off;
						}
						else if (c_bounceRifle.sprite == c_panel_unSelected_On)
						{
							c_bounceRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_bounceRifle.sprite == c_panel_selected_Off || c_bounceRifle.sprite == c_panel_selected_On)
					{
						if (c_bounceRifle.sprite == c_panel_selected_Off) c_bounceRifle.sprite = c_panel_unSelected_Off;
						if (c_bounceRifle.sprite == c_panel_selected_On) c_bounceRifle.sprite = c_panel_unSelected_On;

						if (c_flamethrower.sprite == c_panel_unSelected_Off)
						{
							c_flamethrower.sprite = c_panel_selected_Off;
						}
						else if (c_flamethrower.sprite == c_panel_unSelected_On)
						{
							c_flamethrower.sprite = c_panel_selected_On;
						}
					}
					else if (c_flamethrower.sprite == c_panel_selected_Off || c_flamethrower.sprite == c_panel_selected_On)
					{
						if (c_flamethrower.sprite == c_panel_selected_Off) c_flamethrower.sprite = c_panel_unSelected_Off;
						if (c_flamethrower.sprite == c_panel_selected_On) c_flamethrower.sprite = c_panel_unSelected_On;

						if (c_spreadCannon.sprite == c_panel_unSelected_Off)
						{
							c_spreadCannon.sprite = c_panel_selected_Off;
						}
						else if (c_spreadCannon.sprite == c_panel_unSelected_On)
						{
							c_spreadCannon.sprite = c_panel_selected_On;
						}
					}
					else if (c_spreadCannon.sprite == c_panel_selected_Off || c_spreadCannon.sprite == c_panel_selected_On)
					{
						if (c_spreadCannon.sprite == c_panel_selected_Off) c_spreadCannon.sprite = c_panel_unSelected_Off;
						if (c_spreadCannon.sprite == c_panel_selected_On) c_spreadCannon.sprite = c_panel_unSelected_On;

						if (c_assaultRifle.sprite == c_panel_unSelected_Off)
						{
							c_assaultRifle.sprite = c_panel_selected_Off;
						}
						else if (c_assaultRifle.sprite == c_panel_unSelected_On)
						{
							c_assaultRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_gaussRifle.sprite == c_panel_selected_Off || c_gaussRifle.sprite == c_panel_selected_On)
					{
						if (c_gaussRifle.sprite == c_panel_selected_Off) c_gaussRifle.sprite = c_panel_unSelected_Off;
						if (c_gaussRifle.sprite == c_panel_selected_On) c_gaussRifle.sprite = c_panel_unSelected_On;

						if (c_sniperRifle.sprite == c_panel_unSelected_Off)
						{
							c_sniperRifle.sprite = c_panel_selected_Off;
						}
						else if (c_sniperRifle.sprite == c_panel_unSelected_On)
						{
							c_sniperRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_sniperRifle.sprite == c_panel_selected_Off || c_sniperRifle.sprite == c_panel_selected_On)
					{
						if (c_sniperRifle.sprite == c_panel_selected_Off) c_sniperRifle.sprite = c_panel_unSelected_Off;
						if (c_sniperRifle.sprite == c_panel_selected_On) c_sniperRifle.sprite = c_panel_unSelected_On;

						if (c_rocketLauncher.sprite == c_panel_unSelected_Off)
						{
							c_rocketLauncher.sprite = c_panel_selected_Off;
						}
						else if (c_rocketLauncher.sprite == c_panel_unSelected_On)
						{
							c_rocketLauncher.sprite = c_panel_selected_On;
						}
					}
					else if (c_rocketLauncher.sprite == c_panel_selected_Off || c_rocketLauncher.sprite == c_panel_selected_On)
					{
						if (c_rocketLauncher.sprite == c_panel_selected_Off) c_rocketLauncher.sprite = c_panel_unSelected_Off;
						if (c_rocketLauncher.sprite == c_panel_selected_On) c_rocketLauncher.sprite = c_panel_unSelected_On;

						if (c_minigun.sprite == c_panel_unSelected_Off)
						{
							c_minigun.sprite = c_panel_selected_Off;
						}
						else if (c_minigun.sprite == c_panel_unSelected_On)
						{
							c_minigun.sprite = c_panel_selected_On;
						}
					}
					else if (c_minigun.sprite == c_panel_selected_Off || c_minigun.sprite == c_panel_selected_On)
					{
						if (c_minigun.sprite == c_panel_selected_Off) c_minigun.sprite = c_panel_unSelected_Off;
						if (c_minigun.sprite == c_panel_selected_On) c_minigun.sprite = c_panel_unSelected_On;

						if (c_shotgun.sprite == c_panel_unSelected_Off)
						{
							c_shotgun.sprite = c_panel_selected_Off;
						}
						else if (c_shotgun.sprite == c_panel_unSelected_On)
						{
							c_shotgun.sprite = c_panel_selected_On;
						}
					}
					else if (c_shotgun.sprite == c_panel_selected_Off || c_shotgun.sprite == c_panel_selected_On)
					{
						if (c_shotgun.sprite == c_panel_selected_Off) c_shotgun.sprite = c_panel_unSelected_Off;
						if (c_shotgun.sprite == c_panel_selected_On) c_shotgun.sprite = c_panel_unSelected_On;

						// Leaving the top of either column returns to the super weapon row.
						c_currentSelection = c_superChoice;
					}
					else if (c_assaultRifle.sprite == c_panel_selected_Off || c_assaultRifle.sprite == c_panel_selected_On)
					{
						if (c_assaultRifle.sprite == c_panel_selected_Off) c_assaultRifle.sprite = c_panel_unSelected_Off;
						if (c_assaultRifle.sprite == c_panel_selected_On) c_assaultRifle.sprite = c_panel_unSelected_On;

						c_currentSelection = c_superChoice;
					}
				}
				else if (pressingDown)
				{
					// Down runs the same order forward. From super choice it enters the grid at
					// assault rifle, top of the left column, unless grenades only sends it to
					// environment.
					if (c_currentSelection == c_weaponChoice)
					{
						c_currentSelection = c_superChoice;
					}
					else if (c_currentSelection == c_superChoice && (gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.All || gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.GunsOnly))
					{
						c_currentSelection = null;
						if (c_assaultRifle.sprite == c_panel_unSelected_Off)
						{
							c_assaultRifle.sprite = c_panel_selected_Off;
						}
						else if (c_assaultRifle.sprite == c_panel_unSelected_On)
						{
							c_assaultRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_currentSelection == c_superChoice && gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.GrenadesOnly)
					{
						c_currentSelection = c_environment;
					}
					else if (c_currentSelection == c_environment)
					{
						c_currentSelection = c_rounds;
					}
					else if (c_currentSelection == c_rounds)
					{
						c_currentSelection = c_gameType;
					}
					else if (c_currentSelection == c_gameType)
					{
						// Capture the flag skips sudden death and timer. Without sudden death only
						// the timer is skipped.
						if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)
						{
							c_currentSelection = c_startGame;
						}
						else
						{
							c_currentSelection = c_suddenDeath;
						}
					}
					else if (c_currentSelection == c_suddenDeath)
					{
						if (gameManager.suddenDeath)
						{
							c_currentSelection = c_roundTimer;
						}
						else
						{
							c_currentSelection = c_startGame;
						}
					}
					else if (c_currentSelection == c_roundTimer)
					{
						c_currentSelection = c_startGame;
					}
					else if (c_assaultRifle.sprite == c_panel_selected_Off || c_assaultRifle.sprite == c_panel_selected_On)
					{
						if (c_assaultRifle.sprite == c_panel_selected_Off) c_assaultRifle.sprite = c_panel_unSelected_Off;
						if (c_assaultRifle.sprite == c_panel_selected_On) c_assaultRifle.sprite = c_panel_unSelected_On;

						if (c_spreadCannon.sprite == c_panel_unSelected_Off)
						{
							c_spreadCannon.sprite = c_panel_selected_Off;
						}
						else if (c_spreadCannon.sprite == c_panel_unSelected_On)
						{
							c_spreadCannon.sprite = c_panel_selected_On;
						}
					}
					else if (c_spreadCannon.sprite == c_panel_selected_Off || c_spreadCannon.sprite == c_panel_selected_On)
					{
						if (c_spreadCannon.sprite == c_panel_selected_Off) c_spreadCannon.sprite = c_panel_unSelected_Off;
						if (c_spreadCannon.sprite == c_panel_selected_On) c_spreadCannon.sprite = c_panel_unSelected_On;

						if (c_flamethrower.sprite == c_panel_unSelected_Off)
						{
							c_flamethrower.sprite = c_panel_selected_Off;
						}
						else if (c_flamethrower.sprite == c_panel_unSelected_On)
						{
							c_flamethrower.sprite = c_panel_selected_On;
						}
					}
					else if (c_flamethrower.sprite == c_panel_selected_Off || c_flamethrower.sprite == c_panel_selected_On)
					{
						if (c_flamethrower.sprite == c_panel_selected_Off) c_flamethrower.sprite = c_panel_unSelected_Off;
						if (c_flamethrower.sprite == c_panel_selected_On) c_flamethrower.sprite = c_panel_unSelected_On;

						if (c_bounceRifle.sprite == c_panel_unSelected_Off)
						{
							c_bounceRifle.sprite = c_panel_selected_Off;
						}
						else if (c_bounceRifle.sprite == c_panel_unSelected_On)
						{
							c_bounceRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_bounceRifle.sprite == c_panel_selected_Off || c_bounceRifle.sprite == c_panel_selected_On)
					{
						if (c_bounceRifle.sprite == c_panel_selected_Off) c_bounceRifle.sprite = c_panel_unSelected_Off;
						if (c_bounceRifle.sprite == c_panel_selected_On) c_bounceRifle.sprite = c_panel_unSelected_On;

						if (c_TripleShotRifle.sprite == c_panel_unSelected_Off)
						{
							c_TripleShotRifle.sprite = c_panel_selected_Off;
						}
						else if (c_TripleShotRifle.sprite == c_panel_unSelected_On)
						{
							c_TripleShotRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_shotgun.sprite == c_panel_selected_Off || c_shotgun.sprite == c_panel_selected_On)
					{
						if (c_shotgun.sprite == c_panel_selected_Off) c_shotgun.sprite = c_panel_unSelected_Off;
						if (c_shotgun.sprite == c_panel_selected_On) c_shotgun.sprite = c_panel_unSelected_On;

						if (c_minigun.sprite == c_panel_unSelected_Off)
						{
							c_minigun.sprite = c_panel_selected_Off;
						}
						else if (c_minigun.sprite == c_panel_unSelected_On)
						{
							c_minigun.sprite = c_panel_selected_On;
						}
					}
					else if (c_minigun.sprite == c_panel_selected_Off || c_minigun.sprite == c_panel_selected_On)
					{
						if (c_minigun.sprite == c_panel_selected_Off) c_minigun.sprite = c_panel_unSelected_Off;
						if (c_minigun.sprite == c_panel_selected_On) c_minigun.sprite = c_panel_unSelected_On;

						if (c_rocketLauncher.sprite == c_panel_unSelected_Off)
						{
							c_rocketLauncher.sprite = c_panel_selected_Off;
						}
						else if (c_rocketLauncher.sprite == c_panel_unSelected_On)
						{
							c_rocketLauncher.sprite = c_panel_selected_On;
						}
					}
					else if (c_rocketLauncher.sprite == c_panel_selected_Off || c_rocketLauncher.sprite == c_panel_selected_On)
					{
						if (c_rocketLauncher.sprite == c_panel_selected_Off) c_rocketLauncher.sprite = c_panel_unSelected_Off;
						if (c_rocketLauncher.sprite == c_panel_selected_On) c_rocketLauncher.sprite = c_panel_unSelected_On;

						if (c_sniperRifle.sprite == c_panel_unSelected_Off)
						{
							c_sniperRifle.sprite = c_panel_selected_Off;
						}
						else if (c_sniperRifle.sprite == c_panel_unSelected_On)
						{
							c_sniperRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_sniperRifle.sprite == c_panel_selected_Off || c_sniperRifle.sprite == c_panel_selected_On)
					{
						if (c_sniperRifle.sprite == c_panel_selected_Off) c_sniperRifle.sprite = c_panel_unSelected_Off;
						if (c_sniperRifle.sprite == c_panel_selected_On) c_sniperRifle.sprite = c_panel_unSelected_On;

						if (c_gaussRifle.sprite == c_panel_unSelected_Off)
						{
							c_gaussRifle.sprite = c_panel_selected_Off;
						}
						else if (c_gaussRifle.sprite == c_panel_unSelected_On)
						{
							c_gaussRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_gaussRifle.sprite == c_panel_selected_Off || c_gaussRifle.sprite == c_panel_selected_On)
					{
						if (c_gaussRifle.sprite == c_panel_selected_Off) c_gaussRifle.sprite = c_panel_unSelected_Off;
						if (c_gaussRifle.sprite == c_panel_selected_On) c_gaussRifle.sprite = c_panel_unSelected_On;

						// Leaving the bottom of either column goes to the environment row.
						c_currentSelection = c_environment;
					}
					else if (c_TripleShotRifle.sprite == c_panel_selected_Off || c_TripleShotRifle.sprite == c_panel_selected_On)
					{
						if (c_TripleShotRifle.sprite == c_panel_selected_Off) c_TripleShotRifle.sprite = c_panel_unSelected_Off;
						if (c_TripleShotRifle.sprite == c_panel_selected_On) c_TripleShotRifle.sprite = c_panel_unSelected_On;
						c_currentSelection = c_environment;
					}
					else if (c_currentSelection == c_startGame)
					{
						c_currentSelection = c_weaponChoice;
					}
				}
				else if (pressingLeft)
				{
					// Left steps the selected row's label index down, wrapping from 0 to the last
					// label; the new value reaches gameManager on the next frame's
					// SetCustomGameOptions call.
					if (c_currentSelection == c_weaponChoice)
					{
						i_weaponsText--;
						if (i_weaponsText < 0)
						{
							i_weaponsText = c_weaponsText.Length - 1;
						}
					}
					else if (c_currentSelection == c_superChoice)
					{
						i_superWeaponsText--;
						if (i_superWeaponsText < 0)
						{
							i_superWeaponsText = c_superWeaponsText.Length - 1;
						}
					}
					else if (c_currentSelection == c_environment)
					{
						i_environmentText--;
						if (i_environmentText < 0)
						{
							i_environmentText = c_environmentText.Length - 1;
						}
					}
					else if (c_currentSelection == c_rounds)
					{
						i_roundText--;
						if (i_roundText < 0)
						{
							i_roundText = c_roundText.Length - 1;
						}
					}
					else if (c_currentSelection == c_gameType)
					{
						i_gameTypeText--;
						if (i_gameTypeText < 0)
						{
							i_gameTypeText = c_gameTypeText.Length - 1;
						}
					}
					else if (c_currentSelection == c_suddenDeath)
					{
						i_deathmatchText--;
						if (i_deathmatchText < 0)
						{
							i_deathmatchText = c_deathmatchText.Length - 1;
						}
					}
					else if (c_currentSelection == c_roundTimer)
					{
						i_roundTimerText--;
						if (i_roundTimerText < 0)
						{
							i_roundTimerText = c_roundTimerText.Length - 1;
						}
					}
					else if (c_shotgun.sprite == c_panel_selected_Off || c_shotgun.sprite == c_panel_selected_On)
					{
						if (c_shotgun.sprite == c_panel_selected_Off) c_shotgun.sprite = c_panel_unSelected_Off;
						if (c_shotgun.sprite == c_panel_selected_On) c_shotgun.sprite = c_panel_unSelected_On;

						if (c_assaultRifle.sprite == c_panel_unSelected_Off)
						{
							c_assaultRifle.sprite = c_panel_selected_Off;
						}
						else if (c_assaultRifle.sprite == c_panel_unSelected_On)
						{
							c_assaultRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_minigun.sprite == c_panel_selected_Off || c_minigun.sprite == c_panel_selected_On)
					{
						if (c_minigun.sprite == c_panel_selected_Off) c_minigun.sprite = c_panel_unSelected_Off;
						if (c_minigun.sprite == c_panel_selected_On) c_minigun.sprite = c_panel_unSelected_On;

						if (c_spreadCannon.sprite == c_panel_unSelected_Off)
						{
							c_spreadCannon.sprite = c_panel_selected_Off;
						}
						else if (c_spreadCannon.sprite == c_panel_unSelected_On)
						{
							c_spreadCannon.sprite = c_panel_selected_On;
						}
					}
					else if (c_rocketLauncher.sprite == c_panel_selected_Off || c_rocketLauncher.sprite == c_panel_selected_On)
					{
						if (c_rocketLauncher.sprite == c_panel_selected_Off) c_rocketLauncher.sprite = c_panel_unSelected_Off;
						if (c_rocketLauncher.sprite == c_panel_selected_On) c_rocketLauncher.sprite = c_panel_unSelected_On;

						if (c_flamethrower.sprite == c_panel_unSelected_Off)
						{
							c_flamethrower.sprite = c_panel_selected_Off;
						}
						else if (c_flamethrower.sprite == c_panel_unSelected_On)
						{
							c_flamethrower.sprite = c_panel_selected_On;
						}
					}
					else if (c_sniperRifle.sprite == c_panel_selected_Off || c_sniperRifle.sprite == c_panel_selected_On)
					{
						if (c_sniperRifle.sprite == c_panel_selected_Off) c_sniperRifle.sprite = c_panel_unSelected_Off;
						if (c_sniperRifle.sprite == c_panel_selected_On) c_sniperRifle.sprite = c_panel_unSelected_On;

						if (c_bounceRifle.sprite == c_panel_unSelected_Off)
						{
							c_bounceRifle.sprite = c_panel_selected_Off;
						}
						else if (c_bounceRifle.sprite == c_panel_unSelected_On)
						{
							c_bounceRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_gaussRifle.sprite == c_panel_selected_Off || c_gaussRifle.sprite == c_panel_selected_On)
					{
						if (c_gaussRifle.sprite == c_panel_selected_Off) c_gaussRifle.sprite = c_panel_unSelected_Off;
						if (c_gaussRifle.sprite == c_panel_selected_On) c_gaussRifle.sprite = c_panel_unSelected_On;

						if (c_TripleShotRifle.sprite == c_panel_unSelected_Off)
						{
							c_TripleShotRifle.sprite = c_panel_selected_Off;
						}
						else if (c_TripleShotRifle.sprite == c_panel_unSelected_On)
						{
							c_TripleShotRifle.sprite = c_panel_selected_On;
						}
					}
				}
				else if (pressingRight)
				{
					// Right steps the index up and wraps from the last label back to 0.
					if (c_currentSelection == c_weaponChoice)
					{
						i_weaponsText++;
						if (i_weaponsText > c_weaponsText.Length - 1)
						{
							i_weaponsText = 0;
						}
					}
					else if (c_currentSelection == c_superChoice)
					{
						i_superWeaponsText++;
						if (i_superWeaponsText > c_superWeaponsText.Length - 1)
						{
							i_superWeaponsText = 0;
						}
					}
					else if (c_currentSelection == c_environment)
					{
						i_environmentText++;
						if (i_environmentText > c_environmentText.Length - 1)
						{
							i_environmentText = 0;
						}
					}
					else if (c_currentSelection == c_rounds)
					{
						i_roundText++;
						if (i_roundText > c_roundText.Length - 1)
						{
							i_roundText = 0;
						}
					}
					else if (c_currentSelection == c_gameType)
					{
						i_gameTypeText++;
						if (i_gameTypeText > c_gameTypeText.Length - 1)
						{
							i_gameTypeText = 0;
						}
					}
					else if (c_currentSelection == c_suddenDeath)
					{
						i_deathmatchText++;
						if (i_deathmatchText > c_deathmatchText.Length - 1)
						{
							i_deathmatchText = 0;
						}
					}
					else if (c_currentSelection == c_roundTimer)
					{
						i_roundTimerText++;
						if (i_roundTimerText > c_roundTimerText.Length - 1)
						{
							i_roundTimerText = 0;
						}
					}
					else if (c_assaultRifle.sprite == c_panel_selected_Off || c_assaultRifle.sprite == c_panel_selected_On)
					{
						if (c_assaultRifle.sprite == c_panel_selected_Off) c_assaultRifle.sprite = c_panel_unSelected_Off;
						if (c_assaultRifle.sprite == c_panel_selected_On) c_assaultRifle.sprite = c_panel_unSelected_On;

						if (c_shotgun.sprite == c_panel_unSelected_Off)
						{
							c_shotgun.sprite = c_panel_selected_Off;
						}
						else if (c_shotgun.sprite == c_panel_unSelected_On)
						{
							c_shotgun.sprite = c_panel_selected_On;
						}
					}
					else if (c_spreadCannon.sprite == c_panel_selected_Off || c_spreadCannon.sprite == c_panel_selected_On)
					{
						if (c_spreadCannon.sprite == c_panel_selected_Off) c_spreadCannon.sprite = c_panel_unSelected_Off;
						if (c_spreadCannon.sprite == c_panel_selected_On) c_spreadCannon.sprite = c_panel_unSelected_On;

						if (c_minigun.sprite == c_panel_unSelected_Off)
						{
							c_minigun.sprite = c_panel_selected_Off;
						}
						else if (c_minigun.sprite == c_panel_unSelected_On)
						{
							c_minigun.sprite = c_panel_selected_On;
						}
					}
					else if (c_flamethrower.sprite == c_panel_selected_Off || c_flamethrower.sprite == c_panel_selected_On)
					{
						if (c_flamethrower.sprite == c_panel_selected_Off) c_flamethrower.sprite = c_panel_unSelected_Off;
						if (c_flamethrower.sprite == c_panel_selected_On) c_flamethrower.sprite = c_panel_unSelected_On;

						if (c_rocketLauncher.sprite == c_panel_unSelected_Off)
						{
							c_rocketLauncher.sprite = c_panel_selected_Off;
						}
						else if (c_rocketLauncher.sprite == c_panel_unSelected_On)
						{
							c_rocketLauncher.sprite = c_panel_selected_On;
						}
					}
					else if (c_bounceRifle.sprite == c_panel_selected_Off || c_bounceRifle.sprite == c_panel_selected_On)
					{
						if (c_bounceRifle.sprite == c_panel_selected_Off) c_bounceRifle.sprite = c_panel_unSelected_Off;
						if (c_bounceRifle.sprite == c_panel_selected_On) c_bounceRifle.sprite = c_panel_unSelected_On;

						if (c_sniperRifle.sprite == c_panel_unSelected_Off)
						{
							c_sniperRifle.sprite = c_panel_selected_Off;
						}
						else if (c_sniperRifle.sprite == c_panel_unSelected_On)
						{
							c_sniperRifle.sprite = c_panel_selected_On;
						}
					}
					else if (c_TripleShotRifle.sprite == c_panel_selected_Off || c_TripleShotRifle.sprite == c_panel_selected_On)
					{
						if (c_TripleShotRifle.sprite == c_panel_selected_Off) c_TripleShotRifle.sprite = c_panel_unSelected_Off;
						if (c_TripleShotRifle.sprite == c_panel_selected_On) c_TripleShotRifle.sprite = c_panel_unSelected_On;

						if (c_gaussRifle.sprite == c_panel_unSelected_Off)
						{
							c_gaussRifle.sprite = c_panel_selected_Off;
						}
						else if (c_gaussRifle.sprite == c_panel_unSelected_On)
						{
							c_gaussRifle.sprite = c_panel_selected_On;
						}
					}
				}
				else if (pressingSelect)
				{
					//turn weapons on/off
					if (c_assaultRifle.sprite == c_panel_selected_On)
					{
						c_assaultRifle.sprite = c_panel_selected_Off;
					}
					else if (c_assaultRifle.sprite == c_panel_selected_Off)
					{
						c_assaultRifle.sprite = c_panel_selected_On;
					}

					if (c_shotgun.sprite == c_panel_selected_On)
					{
						c_shotgun.sprite = c_panel_selected_Off;
					}
					else if (c_shotgun.sprite == c_panel_selected_Off)
					{
						c_shotgun.sprite = c_panel_selected_On;
					}

					if (c_spreadCannon.sprite == c_panel_selected_On)
					{
						c_spreadCannon.sprite = c_panel_selected_Off;
					}
					else if (c_spreadCannon.sprite == c_panel_selected_Off)
					{
						c_spreadCannon.sprite = c_panel_selected_On;
					}

					if (c_minigun.sprite == c_panel_selected_On)
					{
						c_minigun.sprite = c_panel_selected_Off;
					}
					else if (c_minigun.sprite == c_panel_selected_Off)
					{
						c_minigun.sprite = c_panel_selected_On;
					}

					if (c_flamethrower.sprite == c_panel_selected_On)
					{
						c_flamethrower.sprite = c_panel_selected_Off;
					}
					else if (c_flamethrower.sprite == c_panel_selected_Off)
					{
						c_flamethrower.sprite = c_panel_selected_On;
					}

					if (c_rocketLauncher.sprite == c_panel_selected_On)
					{
						c_rocketLauncher.sprite = c_panel_selected_Off;
					}
					else if (c_rocketLauncher.sprite == c_panel_selected_Off)
					{
						c_rocketLauncher.sprite = c_panel_selected_On;
					}

					if (c_bounceRifle.sprite == c_panel_selected_On)
					{
						c_bounceRifle.sprite = c_panel_selected_Off;
					}
					else if (c_bounceRifle.sprite == c_panel_selected_Off)
					{
						c_bounceRifle.sprite = c_panel_selected_On;
					}

					if (c_sniperRifle.sprite == c_panel_selected_On)
					{
						c_sniperRifle.sprite = c_panel_selected_Off;
					}
					else if (c_sniperRifle.sprite == c_panel_selected_Off)
					{
						c_sniperRifle.sprite = c_panel_selected_On;
					}

					if (c_TripleShotRifle.sprite == c_panel_selected_On)
					{
						c_TripleShotRifle.sprite = c_panel_selected_Off;
					}
					else if (c_TripleShotRifle.sprite == c_panel_selected_Off)
					{
						c_TripleShotRifle.sprite = c_panel_selected_On;
					}

					if (c_gaussRifle.sprite == c_panel_selected_On)
					{
						c_gaussRifle.sprite = c_panel_selected_Off;
					}
					else if (c_gaussRifle.sprite == c_panel_selected_Off)
					{
						c_gaussRifle.sprite = c_panel_selected_On;
					}

					// Start pushes the options once more before switching to the customisation
					// screen, so the last edits are not lost when the per-frame call stops.
					if (c_currentSelection == c_startGame)
					{
						MenuCustomGame.SetActive(false);
						MenuCustomisation.SetActive(true);
						SetCustomGameOptions();
						currentState = MenuState.Customisation;
					}
				}
				else if (pressingCancel)
				{
					// Cancel goes back to the multiplayer list and keeps the custom choices, since
					// the indices and panel sprites are not reset.
					MenuMultiplayer.SetActive(true);
					MenuCustomGame.SetActive(false);
					currentState = MenuState.Multiplayer;
				}
				break;
		}
	}

	/// <summary>
	/// Turns the custom game indices into gameManager settings. An index without a matching case
	/// leaves that setting unchanged. Per-weapon flags come from the panel sprites: assault rifle
	/// to shotgun map to slots 2 to 9, gauss to 10 and triple shot to 11. Only the unselected
	/// On/Off sprites are read, so the panel under the cursor and disabled panels keep their slot's
	/// earlier value.
	/// </summary>
	void SetCustomGameOptions()
	{
		// Label order must be All, Guns, Grenades to match these cases.
		switch (i_weaponsText)
		{
			case 0: //All
				gameManager.weaponsAllowed = PersistentGameManager.WeaponsAllowed.All;
				break;
			case 1: //Guns
				gameManager.weaponsAllowed = PersistentGameManager.WeaponsAllowed.GunsOnly;
				break;
			case 2: //Grenades
				gameManager.weaponsAllowed = PersistentGameManager.WeaponsAllowed.GrenadesOnly;
				break;
		}

		switch (i_superWeaponsText)
		{
			case 0: //All
				gameManager.allowGoldenCrates = true;
				break;
			case 1: //None
				gameManager.allowGoldenCrates = false;
				break;
		}

		// Random records both the Random environment type and the randomEnvironment flag; any
		// fixed choice clears that flag.
		switch (i_environmentText)
		{
			case 0: //Random
				gameManager.environment = PersistentGameManager.EnvironmentType.Random;
				gameManager.randomEnvironment = true;
				break;
			case 1: //Jungle
				gameManager.environment = PersistentGameManager.EnvironmentType.Jungle;
				gameManager.randomEnvironment = false;
				break;
			case 2: //Forest
				gameManager.environment = PersistentGameManager.EnvironmentType.Forest;
				gameManager.randomEnvironment = false;
				break;
			case 3: //Snow
				gameManager.environment = PersistentGameManager.EnvironmentType.Snow;
				gameManager.randomEnvironment = false;
				break;
			case 4: //Desert
				gameManager.environment = PersistentGameManager.EnvironmentType.Desert;
				gameManager.randomEnvironment = false;
				break;
			case 5: //City
				gameManager.environment = PersistentGameManager.EnvironmentType.City;
				gameManager.randomEnvironment = false;
				break;
		}

		// Index to round count: index 2, for example, gives seven rounds.
		switch (i_roundText)
		{
			case 0: //3
				gameManager.numberOfRounds = 3;
				break;
			case 1: //5
				gameManager.numberOfRounds = 5;
				break;
			case 2: //7
				gameManager.numberOfRounds = 7;
				break;
			case 3: //10
				gameManager.numberOfRounds = 10;
				break;
		}

		switch (i_gameTypeText)
		{
			case 0: //Classic
				gameManager.gameType = PersistentGameManager.GameType.ClassicDeathmatch;
				break;
			case 1: //Team
				gameManager.gameType = PersistentGameManager.GameType.TeamDeathmatch;
				break;
			case 2: //CTF
				gameManager.gameType = PersistentGameManager.GameType.CatpureTheFlag;
				break;
		}

		switch (i_deathmatchText)
		{
			case 0: //On
				gameManager.suddenDeath = true;
				break;
			case 1: //Off
				gameManager.suddenDeath = false;
				break;
		}

		// Index to the roundTimer value, from 30 at index 0 up to 300 at index 4.
		switch (i_roundTimerText)
		{
			case 0: //30
				gameManager.roundTimer = 30;
				break;
			case 1: //60
				gameManager.roundTimer = 60;
				break;
			case 2: //120
				gameManager.roundTimer = 120;
				break;
			case 3: //180
				gameManager.roundTimer = 180;
				break;
			case 4: //300
				gameManager.roundTimer = 300;
				break;
		}

		// Weapon slots 0, 1, 12 and 13 follow the weapons-allowed choice and are switched off only
		// for guns only. Grenades only switches off the gun slots 2 to 11 as well.
		switch (gameManager.weaponsAllowed)
		{
			case PersistentGameManager.WeaponsAllowed.All:
				gameManager.weapons[0].isAllowed = true;
				gameManager.weapons[1].isAllowed = true;
				gameManager.weapons[12].isAllowed = true;
				gameManager.weapons[13].isAllowed = true;
				break;
			case PersistentGameManager.WeaponsAllowed.GunsOnly:
				gameManager.weapons[0].isAllowed = false;
				gameManager.weapons[1].isAllowed = false;
				gameManager.weapons[12].isAllowed = false;
				gameManager.weapons[13].isAllowed = false;
				break;
			case PersistentGameManager.WeaponsAllowed.GrenadesOnly:
				gameManager.weapons[0].isAllowed = true;
				gameManager.weapons[1].isAllowed = true;
				gameManager.weapons[12].isAllowed = true;
				gameManager.weapons[13].isAllowed = true;
				// Grenades only turns off every gun slot from 2 to 11. The panel checks below
				// cannot turn them back on, because under grenades only Update has set every gun
				// panel to the disabled sprite.
				for (int i = 2; i < 12; i++)
				{
					gameManager.weapons[i].isAllowed = false;
				}
				break;
		}

		// Assault rifle panel sets slot 2.
		if (c_assaultRifle.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[2].isAllowed = true;
		}
		else if (c_assaultRifle.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[2].isAllowed = false;
		}

		if (c_shotgun.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[3].isAllowed = true;
		}
		else if (c_shotgun.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[3].isAllowed = false;
		}

		if (c_spreadCannon.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[4].isAllowed = true;
		}
		else if (c_spreadCannon.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[4].isAllowed = false;
		}

		if (c_minigun.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[5].isAllowed = true;
		}
		else if (c_minigun.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[5].isAllowed = false;
		}

		if (c_flamethrower.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[6].isAllowed = true;
		}
		else if (c_flamethrower.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[6].isAllowed = false;
		}

		if (c_rocketLauncher.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[7].isAllowed = true;
		}
		else if (c_rocketLauncher.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[7].isAllowed = false;
		}

		if (c_bounceRifle.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[8].isAllowed = true;
		}
		else if (c_bounceRifle.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[8].isAllowed = false;
		}

		if (c_sniperRifle.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[9].isAllowed = true;
		}
		else if (c_sniperRifle.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[9].isAllowed = false;
		}

		// Triple shot sets slot 11, while gauss below sets slot 10, so slot order differs from the
		// grid layout.
		if (c_TripleShotRifle.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[11].isAllowed = true;
		}
		else if (c_TripleShotRifle.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[11].isAllowed = false;
		}

		if (c_gaussRifle.sprite == c_panel_unSelected_On)
		{
			gameManager.weapons[10].isAllowed = true;
		}
		else if (c_gaussRifle.sprite == c_panel_unSelected_Off)
		{
			gameManager.weapons[10].isAllowed = false;
		}
	}

	/// <summary>
	/// Despite its name, it returns to the multiplayer list from the customisation screen. It
	/// clears every joined flag and closes each player panel, so players must press a button again
	/// to rejoin.
	/// </summary>
	public void ReturnToMainMenu()
	{
		MenuMultiplayer.SetActive(true);
		MenuCustomisation.SetActive(false);
		currentState = MenuState.Multiplayer;
		ResetJoysticks();

		for (int i = 0; i < playerPanels.Length; i++)
		{
			playerPanels[i].GetComponent<PlayerCustomisationPanel>().ClosePlayerPanel();
		}
	}

	/// <summary>
	/// Clearing joystickAssigned lets GetPlayersReady join the player again, and it lowers the
	/// playersPlaying count that CheckForReadyState uses.
	/// </summary>
	void ResetJoysticks()
	{
		for (int i = 0; i < gameManager.players.Length; i++)
		{
			gameManager.players[i].joystickAssigned = false;
		}
	}

	/// <summary>
	/// Runs every frame on the customisation screen: it lets new players join, then routes each
	/// joined player's input to that player's own panel.
	/// </summary>
	void Customisation()
	{
		// Nothing happens until Rewired reports it is ready.
		if (!Rewired.ReInput.isReady) return;
		// Joining is handled before input, so a player who joins this frame is handled in the loop
		// below at once, but directions wait 0.15 s because joining set their lastInputTime.
		GetPlayersReady();
		//Update panels individually
		//for player paired to joystick go to update
		for (int i = 0; i < gameManager.players.Length; i++)
		{
			if (gameManager.players[i].joystickAssigned)
			{
				Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
				Vector2 inputValue = new Vector2(player.GetAxis("UI_Horizontal"), player.GetAxis("UI_Vertical"));

				/// <summary>
				/// Check for first player wanting to use mouse+keyboard
				/// </summary>
				if (i == 0 && gameManager.firstPlayerMouseControl)
				{
					playerPanels[i].controllerText.text = "Mouse and Keyboard";
				}
				else if (player.controllers.Joysticks.Count > 0)
				{
					// Reads the first joystick assigned to this player, if it has one.
					playerPanels[i].controllerText.text = Rewired.ReInput.players.GetPlayer(i).controllers.Joysticks[0].name;
				}

				/// <summary>
				/// PlayerCustomisationPanel | switch case | Manage by player1 thru4.
				/// </summary>
				if (Time.time > gameManager.players[i].lastInputTime + timeBetweenAxisInputs)
				{
					if (player.GetButton("UI_Left") || inputValue.x <= -0.9f)
					{
						playerPanels[i].DoInput(PlayerCustomisationPanel.InputState.Left);
						gameManager.players[i].lastInputTime = Time.time;
						aSource.PlayOneShot(soundMove);
					}
					if (player.GetButton("UI_Right") || inputValue.x >= 0.9f)
					{
						playerPanels[i].DoInput(PlayerCustomisationPanel.InputState.Right);
						gameManager.players[i].lastInputTime = Time.time;
						aSource.PlayOneShot(soundMove);
					}
					if (player.GetButton("UI_Up") || inputValue.y >= 0.9f)
					{
						playerPanels[i].DoInput(PlayerCustomisationPanel.InputState.Up);
						gameManager.players[i].lastInputTime = Time.time;
						aSource.PlayOneShot(soundMove);
					}
					if (player.GetButton("UI_Down") || inputValue.y <= -0.9f)
					{
						playerPanels[i].DoInput(PlayerCustomisationPanel.InputState.Down);
						gameManager.players[i].lastInputTime = Time.time;
						aSource.PlayOneShot(soundMove);
					}
				}

				// Select and cancel go to the panel on every press edge, with no repeat delay.
				if (player.GetButtonDown("UI_Select"))
				{
					playerPanels[i].DoInput(PlayerCustomisationPanel.InputState.Select);
					aSource.PlayOneShot(soundSelect);
				}
				if (player.GetButtonDown("UI_Cancel"))
				{
					playerPanels[i].DoInput(PlayerCustomisationPanel.InputState.Cancel);
					aSource.PlayOneShot(soundCancel);
				}
			}
		}
	}

	/// <summary>
	/// Assigns a player panel to each player that presses a button, allowing controllers to join in realtime.
	/// </summary>
	void GetPlayersReady()
	{
		for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
		{
			// A player joins on a button release, so the press that joins them was already read
			// before they joined and does not also reach their panel as select or cancel.
			if (Rewired.ReInput.players.GetPlayer(i).GetAnyButtonUp() && !gameManager.players[i].joystickAssigned)
			{
				gameManager.players[i].lastInputTime = Time.time;
				gameManager.players[i].joystickAssigned = true;

				// The panel is shown, given its player number, then set up, in that order.
				playerPanels[i].DisplayPlayerPanel();
				playerPanels[i].playerNumber = i;
				playerPanels[i].SetInitialSetup();
			}
		}
	}

	/// <summary>
	/// Checks every frame whether all joined players are ready and, if so, starts the game.
	/// </summary>
	IEnumerator CheckForReadyState()
	{

		// Cleared only when a game is started, which ends the coroutine. Start is the only place
		// in this class that starts it, so it polls once a game has been chosen no more.
		bool checking = true;

		while (checking)
		{
			bool teamsValid = true;
			int playersPlaying = 0;
			int playersReady = 0;
			string denyMessage = string.Empty;

			// Joined players are counted from the join flags, ready players from the panel states;
			// a game starts only when the two counts match.
			for (int i = 0; i < gameManager.players.Length; i++)
			{
				if (gameManager.players[i].joystickAssigned)
				{
					playersPlaying++;
				}
			}

			for (int i = 0; i < playerPanels.Length; i++)
			{
				if (playerPanels[i].currentState == PlayerCustomisationPanel.State.Ready)
				{
					playersReady++;
				}
			}

			// Team modes also need players spread over at least two teams.
			if (gameManager.gameType == PersistentGameManager.GameType.TeamDeathmatch || gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)
			{
				int playersReadyForTDM = 0;
				int playersOnRedTeam = 0;
				int playersOnBlueTeam = 0;
				int playersOnGreenTeam = 0;
				int playersOnYellowTeam = 0;

				for (int i = 0; i < playerPanels.Length; i++)
				{
					if (playerPanels[i].currentState == PlayerCustomisationPanel.State.Ready)
					{
						playersReadyForTDM++;
						if (playerPanels[i].currentTeam == 0)
						{
							playersOnRedTeam++;
						}
						if (playerPanels[i].currentTeam == 1)
						{
							playersOnBlueTeam++;
						}
						if (playerPanels[i].currentTeam == 2)
						{
							playersOnGreenTeam++;
						}
						if (playerPanels[i].currentTeam == 3)
						{
							playersOnYellowTeam++;
						}
					}
				}

				// A team holding every ready player makes the setup invalid. With three ready and
				// all three blue, blue's count equals 3. With nobody ready every count is 0 and
				// matches, but no game can start then anyway.
				if (playersOnRedTeam == playersReadyForTDM)
				{
					teamsValid = false; denyMessage = "Too many players on red team";
				}
				if (playersOnBlueTeam == playersReadyForTDM)
				{
					teamsValid = false; denyMessage = "Too many players on blue team";
				}
				if (playersOnGreenTeam == playersReadyForTDM)
				{
					teamsValid = false; denyMessage = "Too many players on green team";
				}
				if (playersOnYellowTeam == playersReadyForTDM)
				{
					teamsValid = false; denyMessage = "Too many players on yellow team";
				}

				// A single joined player who is ready sees a red warning; any other mix shows the
				// waiting text.
				if (playersPlaying == 1 && playersReady == 1) //needs at least 2 players
				{
					customScreenStatusText.color = Color.red;
					customScreenStatusText.text = "At least 1 more player needed...";
				}
				else
				{
					customScreenStatusText.color = Color.white;
					customScreenStatusText.text = "Waiting for players...";
				}

				// Starts when every joined player is ready, there are at least two and the teams
				// are valid. Ready players are passed as the player count.
				if (playersPlaying == playersReady && playersPlaying > 1 && teamsValid)
				{
					checking = false;
					MenuCustomisation.SetActive(false);

					if (!gameChosen)
					{
						gameChosen = true;
						gameManager.StartGame(gameManager.gameType, 0, playersReady, true, 0);
					}
					MenuLoadingScreen.SetActive(true);
				}
				else if (playersPlaying == playersReady && playersPlaying > 1 && !teamsValid)
				{
					customScreenStatusText.color = Color.red;
					customScreenStatusText.text = denyMessage;
				}
			}
			else // other game types
			{
				if (playersPlaying == 1 && playersReady == 1) //needs at least 2 players
				{
					customScreenStatusText.color = Color.red;
					customScreenStatusText.text = "At least 1 more player needed...";
				}
				else
				{
					customScreenStatusText.color = Color.white;
					customScreenStatusText.text = "Waiting for players...";
				}

				// Without teams, the only condition is that at least two joined players are all
				// ready.
				if (playersPlaying == playersReady && playersPlaying > 1)
				{
					checking = false;
					MenuCustomisation.SetActive(false);

					if (!gameChosen)
					{
						gameChosen = true;
						gameManager.StartGame(gameManager.gameType, 0, playersReady, true, 0);
					}
					MenuLoadingScreen.SetActive(true);
				}
			}

			// Checks again once a frame.
			yield return null;
		}
	}

	/// <summary>
	/// Menu screens that Update's switch handles, with explicit numbers; Tutorial has an empty case
	/// there.
	/// </summary>
	public enum MenuState
	{
		Main = 0,
		SinglePlayer = 1,
		Multiplayer = 2,
		Options = 3,
		Credits = 4,
		Customisation = 5,
		Tutorial = 6,
		CustomGame = 7,
		SinglePlayerChallenge = 8
	}
}

using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using Rewired;

public class PlayerCustomisationPanel : MonoBehaviour
{
    public enum State
    {
        HeadCustomisation,
        ChooseTeam,
        NameEntry,
        Ready
    }

    public enum InputState
    {
        Left,
        Right,
        Up,
        Down,
        Select,
        Cancel
    }

    public int playerNumber;
    private string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890.-?!+*=# ";
    private string playerNameInput;
    private int stepper = 0;
    private int letterSelect1;
    private int letterSelect2;
    private int letterSelect3;
    private string nameToDisplay;
    private int letter1;
    private int letter2;
    private int letter3;

    [Header("Current State")]
    public State currentState;

    [Header("Object References")]
    public GameObject startText;
    public GameObject panelHolder;
    public GameObject playerSpriteHolder, teamHolder, nameHolder;

    [Header("Text References")]
    public Text statusText;
    public Text playerArrowLeft, playerArrowRight, teamArrowLeft, teamArrowRight, nameArrow1, nameArrow2, nameArrow3, nameText, teamText, controllerText;

    [Header("Sprites")]
    public Image headSprite;

    //input bools
    private bool inputUp, inputDown, inputLeft, inputRight, inputSelect, inputCancel;
    //current head
    private int currentHead;
    public int currentTeam;
    private string[] team;
    private PersistentGameManager gameManager;
    private MainMenuManager mainMenuManager;
    Coroutine customiser;

    private void Start()
    {
        mainMenuManager = FindObjectOfType<MainMenuManager>();
        gameManager = FindObjectOfType<PersistentGameManager>();
        team = Enum.GetNames(typeof(PersistentGameManager.Team));
    }

    private void OnEnable()
    {
        controllerText.text = "";
    }

    public void SetInitialSetup()
    {
        currentHead = gameManager.players[playerNumber].head;
        gameManager.players[playerNumber].lastInputTime = 0;
        Sprite[] tempSprites = Resources.LoadAll<Sprite>("Art/Player/" + gameManager.heads[currentHead]);
        headSprite.sprite = tempSprites[0];

        //set letter select
        for (int i = 0; i < alphabet.Length; i++)
        {
            if (gameManager.players[playerNumber].name[0] == alphabet[i])
            {
                letter1 = i;
                letterSelect1 = i;
            }
        }

        for (int j = 0; j < alphabet.Length; j++)
        {
            if (gameManager.players[playerNumber].name[1] == alphabet[j])
            {
                letter2 = j;
                letterSelect2 = j;
            }
        }

        for (int k = 0; k < alphabet.Length; k++)
        {
            if (gameManager.players[playerNumber].name[2] == alphabet[k])
            {
                letter3 = k;
                letterSelect3 = k;
            }
        }

        if (playerNumber == 1)
        {
            currentTeam = 1;
        }
        if (playerNumber == 2)
        {
            currentTeam = 2;
        }
        if (playerNumber == 3)
        {
            currentTeam = 3;
        }
    }

    public void DoInput(InputState input)
    {
        switch (input)
        {
            case InputState.Up:
                inputUp = true;
                break;
            case InputState.Down:
                inputDown = true;
                break;
            case InputState.Left:
                inputLeft = true;
                break;
            case InputState.Right:
                inputRight = true;
                break;
            case InputState.Select:
                inputSelect = true;
                break;
            case InputState.Cancel:
                inputCancel = true;
                break;
        }
    }

    IEnumerator DoCustomisation()
    {
        while (true)
        {
            while (currentState == State.HeadCustomisation)
            {
                playerArrowLeft.gameObject.SetActive(true);
                playerArrowRight.gameObject.SetActive(true);
                statusText.text = "Choose Head";

                if (playerSpriteHolder.activeSelf == false)
                {
                    playerSpriteHolder.SetActive(true);
                }

                if (teamHolder.activeSelf == true)
                {
                    teamHolder.SetActive(false);
                }

                if (nameHolder.activeSelf == true)
                {
                    nameHolder.SetActive(false);
                }

                if (inputRight == true)
                {
                    inputRight = false;
                    currentHead += 1;
                    if (currentHead > gameManager.heads.Length - 1)
                    {
                        currentHead = 0;
                    }
                    //set sprite to head
                    Sprite[] tempSprites = Resources.LoadAll<Sprite>("Art/Player/" + gameManager.heads[currentHead]);
                    headSprite.sprite = tempSprites[0];
                }

                if (inputLeft == true)
                {
                    inputLeft = false;
                    currentHead -= 1;
                    if (currentHead < 0)
                    {
                        currentHead = gameManager.heads.Length - 1;
                    }
                    //set sprite to head
                    Sprite[] tempSprites = Resources.LoadAll<Sprite>("Art/Player/" + gameManager.heads[currentHead]);
                    headSprite.sprite = tempSprites[0];
                }


                if (inputSelect == true)
                {
                    inputSelect = false;
                    gameManager.players[playerNumber].head = currentHead;
                    playerArrowLeft.gameObject.SetActive(false);
                    playerArrowRight.gameObject.SetActive(false);
                    teamArrowLeft.gameObject.SetActive(true);
                    teamArrowRight.gameObject.SetActive(true);
                    currentState = State.ChooseTeam;
                }

                if (inputCancel == true)
                {
                    inputCancel = false;
                    mainMenuManager.ReturnToMainMenu();
                }

                if (inputUp == true)
                {
                    inputUp = false;
                }

                if (inputDown == true)
                {
                    inputDown = false;
                }

                yield return null;
            }

            while (currentState == State.ChooseTeam)
            {
                if(gameManager.gameType == PersistentGameManager.GameType.ClassicDeathmatch || gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt)
                {
                    inputSelect = false;
                    stepper = 0;
                    teamArrowLeft.gameObject.SetActive(false);
                    teamArrowRight.gameObject.SetActive(false);
                    currentTeam = 0;
                    teamText.color = Color.red;
                    teamText.text = "No Teams";
                    gameManager.players[playerNumber].team = (PersistentGameManager.Team)currentTeam;
                    currentState = State.NameEntry;
                    break;
                }
                else
                {
                    switch (currentTeam)
                    {
                        case 0:
                            teamText.color = Color.red;
                            teamText.text = "Red Team";
                            break;
                        case 1:
                            teamText.color = Color.blue;
                            teamText.text = "Blue Team";
                            break;
                        case 2:
                            teamText.color = Color.green;
                            teamText.text = "Green Team";
                            break;
                        case 3:
                            teamText.color = Color.yellow;
                            teamText.text = "Yellow Team";
                            break;
                    }
                }

                statusText.text = "Choose Team";

                if (playerSpriteHolder.activeSelf == false)
                {
                    playerSpriteHolder.SetActive(true);
                }

                if (teamHolder.activeSelf == false)
                {
                    teamHolder.SetActive(true);
                }

                if (nameHolder.activeSelf == true)
                {
                    nameHolder.SetActive(false);
                }

                if (inputRight == true)
                {
                    inputRight = false;
                    currentTeam += 1;
                    if (currentTeam > team.Length - 1)
                    {
                        currentTeam = 0;
                    }
                }

                if (inputLeft == true)
                {
                    inputLeft = false;
                    currentTeam -= 1;
                    if (currentTeam < 0)
                    {
                        currentTeam = team.Length - 1;
                    }
                }

                if (inputSelect == true)
                {
                    inputSelect = false;
                    stepper = 0;
                    teamArrowLeft.gameObject.SetActive(false);
                    teamArrowRight.gameObject.SetActive(false);
                    gameManager.players[playerNumber].team = (PersistentGameManager.Team)currentTeam;
                    currentState = State.NameEntry;

                }

                if (inputCancel == true)
                {
                    inputCancel = false;
                    playerArrowLeft.gameObject.SetActive(true);
                    playerArrowRight.gameObject.SetActive(true);
                    currentState = State.HeadCustomisation;
                }

                if (inputUp == true)
                {
                    inputUp = false;
                }

                if (inputDown == true)
                {
                    inputDown = false;
                }

                yield return null;
            }

            while (currentState == State.NameEntry)
            {
                statusText.text = "Choose Name";

                if (playerSpriteHolder.activeSelf == false)
                {
                    playerSpriteHolder.SetActive(true);
                }

                if (teamHolder.activeSelf == false)
                {
                    teamHolder.SetActive(true);
                }

                if (nameHolder.activeSelf == false)
                {
                    nameHolder.SetActive(true);
                }

                if (inputCancel == true)
                {
                    inputCancel = false;
                    stepper -= 1;

                    if(stepper < -1)
                    {
                        stepper = -1;
                    }

                    if(stepper > 2)
                    {
                        stepper = 2;
                    }

                    if(stepper == -1)
                    {
                        if (gameManager.gameType == PersistentGameManager.GameType.ClassicDeathmatch || gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt)
                        {
                            teamArrowLeft.gameObject.SetActive(true);
                            teamArrowRight.gameObject.SetActive(true);
                            currentState = State.HeadCustomisation;
                            break;
                        }
                        else
                        {
                            teamArrowLeft.gameObject.SetActive(true);
                            teamArrowRight.gameObject.SetActive(true);
                            currentState = State.ChooseTeam;
                            break;
                        }
                    }
                }

                if (inputUp == true)
                {
                    inputUp = false;
                    switch (stepper)
                    {
                        case 0:
                            letterSelect1 += 1;
                            if (letterSelect1 > alphabet.Length - 1)
                            {
                                letterSelect1 = 0;
                            }
                            break;
                        case 1:
                            letterSelect2 += 1;
                            if (letterSelect2 > alphabet.Length - 1)
                            {
                                letterSelect2 = 0;
                            }
                            break;
                        case 2:
                            letterSelect3 += 1;
                            if (letterSelect3 > alphabet.Length - 1)
                            {
                                letterSelect3 = 0;
                            }
                            break;
                    }
                }

                if (inputDown == true)
                {
                    inputDown = false;
                    switch (stepper)
                    {
                        case 0:
                            letterSelect1 -= 1;
                            if (letterSelect1 < 0)
                            {
                                letterSelect1 = alphabet.Length - 1;
                            }
                            break;
                        case 1:
                            letterSelect2 -= 1;
                            if (letterSelect2 < 0)
                            {
                                letterSelect2 = alphabet.Length - 1;
                            }
                            break;
                        case 2:
                            letterSelect3 -= 1;
                            if (letterSelect3 < 0)
                            {
                                letterSelect3 = alphabet.Length - 1;
                            }
                            break;
                    }
                }

                if (stepper == 0)
                {
                    letter1 = letterSelect1;
                    if (nameArrow1.gameObject.activeSelf == false)
                    {
                        nameArrow1.gameObject.SetActive(true);
                    }

                    if (nameArrow2.gameObject.activeSelf == true)
                    {
                        nameArrow2.gameObject.SetActive(false);
                    }

                    if (nameArrow3.gameObject.activeSelf == true)
                    {
                        nameArrow3.gameObject.SetActive(false);
                    }

                    nameToDisplay = "<color=orange>" + alphabet[letter1] + "</color>" + alphabet[letter2] + alphabet[letter3];
                }
                if (stepper == 1)
                {
                    letter2 = letterSelect2;
                    if (nameArrow1.gameObject.activeSelf == true)
                    {
                        nameArrow1.gameObject.SetActive(false);
                    }

                    if (nameArrow2.gameObject.activeSelf == false)
                    {
                        nameArrow2.gameObject.SetActive(true);
                    }

                    if (nameArrow3.gameObject.activeSelf == true)
                    {
                        nameArrow3.gameObject.SetActive(false);
                    }

                    nameToDisplay = alphabet[letter1] + "<color=orange>" + alphabet[letter2] + "</color>" + alphabet[letter3];
                }
                if (stepper == 2)
                {
                    letter3 = letterSelect3;
                    if (nameArrow1.gameObject.activeSelf == true)
                    {
                        nameArrow1.gameObject.SetActive(false);
                    }

                    if (nameArrow2.gameObject.activeSelf == true)
                    {
                        nameArrow2.gameObject.SetActive(false);
                    }

                    if (nameArrow3.gameObject.activeSelf == false)
                    {
                        nameArrow3.gameObject.SetActive(true);
                    }

                    nameToDisplay = alphabet[letter1].ToString() + alphabet[letter2] + "<color=orange>" + alphabet[letter3] + "</color>";
                }

                nameText.text = nameToDisplay;

                if (inputSelect == true)
                {
                    inputSelect = false;
                    stepper += 1;

                    if (stepper < 0)
                    {
                        stepper = 0;
                    }

                    if (stepper > 3)
                    {
                        stepper = 3;
                    }

                    if (stepper == 3)
                    {
                        if (nameArrow1.gameObject.activeSelf == true)
                        {
                            nameArrow1.gameObject.SetActive(false);
                        }
                        if (nameArrow2.gameObject.activeSelf == true)
                        {
                            nameArrow2.gameObject.SetActive(false);
                        }
                        if (nameArrow3.gameObject.activeSelf == true)
                        {
                            nameArrow3.gameObject.SetActive(false);
                        }

                        playerNameInput = alphabet[letter1].ToString() + alphabet[letter2] + alphabet[letter3];
                        nameText.text = playerNameInput;
                        gameManager.players[playerNumber].name = playerNameInput;

                        currentState = State.Ready;
                    }

                    
                }



                if(inputLeft == true)
                {
                    inputLeft = false;
                }

                if(inputRight == true)
                {
                    inputRight = false;
                }

                yield return null;
            }

            while (currentState == State.Ready)
            {
                statusText.text = "Ready!";

                if (playerSpriteHolder.activeSelf == false)
                {
                    playerSpriteHolder.SetActive(true);
                }

                if (teamHolder.activeSelf == false)
                {
                    teamHolder.SetActive(true);
                }

                if (nameHolder.activeSelf == false)
                {
                    nameHolder.SetActive(true);
                }

                if (inputCancel == true)
                {
                    inputCancel = false;
                    stepper = 2;
                    currentState = State.NameEntry;
                }

                if (inputSelect == true)
                {
                    inputSelect = false;
                }

                if (inputUp == true)
                {
                    inputUp = false;
                }

                if (inputDown == true)
                {
                    inputDown = false;
                }

                if (inputLeft == true)
                {
                    inputLeft = false;
                }

                if (inputRight == true)
                {
                    inputRight = false;
                }

                yield return null;
            }

            yield return null;
        }
    }

    public void DisplayPlayerPanel()
    {
        startText.SetActive(false);
        panelHolder.SetActive(true);

        if(customiser != null)
        {
            StopCoroutine(customiser);
        }

        customiser = StartCoroutine(DoCustomisation());
    }

    public void ClosePlayerPanel()
    {
        if(customiser != null)
        {
            StopCoroutine(customiser);
        }

        currentState = State.HeadCustomisation;
        startText.SetActive(true);
        panelHolder.SetActive(false);
    }
}

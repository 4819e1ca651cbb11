/*
 * Builds a playable level from tiles already placed in the scene. Awake finds the persistent game
 * manager's current environment and takes its tileset names, parallax sprites and decoration
 * prefabs. Start records every PlatformTile and BackgroundTile in a grid by its x and y, links
 * each tile to its four neighbours and has it pick a sprite. The tiles are then sorted by
 * autoTileID into facing lists, and those lists drive where grass, trees, roots, the flag,
 * players, hazards and crates go. A coroutine ends setup by either starting the game after a delay
 * or handing the players to the camera.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Map : MonoBehaviour {
    /// <summary>
    /// Foreground grid indexed [x, y] and sized columns by rows in Start; a null cell is empty. The
    /// cell at y + 1 is linked as a tile's Bottom and y - 1 as its Top.
    /// </summary>
    public PlatformTile[,] map;
    public BackgroundTile[,] map2;
    /// <summary>
    /// Must be set before Start and exceed every tile's x and y, since the grids are allocated from
    /// them and filled by tile coordinates.
    /// </summary>
    public int columns;
    public int rows;

    /// <summary>
    /// Paths relative to Art/Tilesets, set in Awake and read in Start when each tile is given its
    /// sprite set.
    /// </summary>
    public string autoTileName;
    public string autoTileBackgroundName;

    /// <summary>
    /// Holds every foreground tile found at start, minus any removed through RemoveTileFromMap;
    /// SetTiles walks this list rather than the grid.
    /// </summary>
    public List<PlatformTile> tilesInPlay;
    public List<BackgroundTile> backdropTilesInPlay;

    /// <summary>
    /// Both are exact numbers of picks, each taking one distinct upward-facing tile, so together
    /// they must not exceed that list's size.
    /// </summary>
    [Header("Variables")]
    public int maxNumHazards;
    public int maxNumCrates;
    // Percentage
    [Range(0.0f, 100)]
    public float grassPercent;
    /// <summary>
    /// Rolled only on tiles with autoTileID 6 or 14 that have open space above them; see FindTiles.
    /// </summary>
    [Range(0.0f, 100)]
    public float treePercent;

    /// <summary>
    /// Overwritten in Awake by the active environment's prefabs; each spawn picks one entry at
    /// random.
    /// </summary>
    [Header("Auto Decoration")]
    public GameObject[] autoGrass;
    public GameObject[] autoTrees;
    public GameObject[] autoRoots;

    public GameObject player;
    public GameObject[] hazards;
    public GameObject standardCrate;
    public GameObject goldCrate;
    public GameObject flag;

    /// <summary>
    /// Filled by FindTiles. PlaceHazards and PlacePowerups remove entries from upwardFacingTiles as
    /// they use them.
    /// </summary>
    List<GameObject> upwardFacingTiles;
    List<GameObject> downwardFacingTiles;
    List<GameObject> leftFacingTiles;
    List<GameObject> rightFacingTiles;
    List<GameObject> playerSpawnTiles;

    PersistentGameManager gameManager;
    BackgroundSetupManager parralax;

    /// <summary>
    /// Runs before Start, so the tileset names and decoration arrays are set before GetTilesAtStart
    /// and FindTiles read them. Needs a PersistentGameManager and a BackgroundSetupManager in the
    /// scene.
    /// </summary>
    void Awake()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        parralax = FindObjectOfType<BackgroundSetupManager>();
        SetSpritesAndObjects();
    }

	// Use this for initialization
	void Start() {
        tilesInPlay = new List<PlatformTile>();
        backdropTilesInPlay = new List<BackgroundTile>();
        map = new PlatformTile[columns, rows];
        map2 = new BackgroundTile[columns, rows];
        upwardFacingTiles = new List<GameObject>();
        downwardFacingTiles = new List<GameObject>();
        leftFacingTiles = new List<GameObject>();
        rightFacingTiles = new List<GameObject>();
        playerSpawnTiles = new List<GameObject>();

        for (int j = 0; j < columns; j++)
        {
            for (int i = 0; i < rows; i++)
            {
                map[j,i] = null;
                map2[j, i] = null;
            }
        }
       
        // GetTilesAtStart must come first because both neighbour passes read map and map2.
        // FindTiles fills the lists that the four Place methods consume. Hazards are placed before
        // crates, and both remove the tiles they use, so a hazard and a crate never share a tile.
        GetTilesAtStart();
        SetTiles();
        SetBackGroundTiles();
        FindTiles();
     
        PlaceRoots();
        PlacePlayers();
        PlaceHazards();
        PlacePowerups();

        // StartCoroutine runs FinishSetup up to its first yield at once, so outside TurkeyHunt the
        // camera receives the players during Start, after they have spawned.
        StartCoroutine(FinishSetup());
    }

    /// <summary>
    /// Applies every environment entry whose type matches the manager's current environment. With
    /// several matches the last one wins; with none, the inspector values stay.
    /// </summary>
    void SetSpritesAndObjects()
    {
        for (int i = 0; i < gameManager.environments.Length; i++)
        {
            if(gameManager.environments[i].type == gameManager.environment)
            {
                autoTileName = gameManager.environments[i].folderName + "/AutoTile_Foreground";
                autoTileBackgroundName = gameManager.environments[i].folderName + "/AutoTile_Background";

                // Four parallax layer sprites are loaded by fixed file names from the
                // environment's folder and handed over together.
                parralax.SetupSprites(Resources.Load<Sprite>("Art/Tilesets/" + gameManager.environments[i].folderName + "/Sky"), 
                    Resources.Load<Sprite>("Art/Tilesets/" + gameManager.environments[i].folderName + "/Far"),
                    Resources.Load<Sprite>("Art/Tilesets/" + gameManager.environments[i].folderName + "/Middle"),
                    Resources.Load<Sprite>("Art/Tilesets/" + gameManager.environments[i].folderName + "/Near"));

                autoGrass = gameManager.environments[i].grass;
                autoTrees = gameManager.environments[i].trees;
                autoRoots = gameManager.environments[i].roots;
            }
        }
    }

    /// <summary>
    /// Puts each scene tile in the grid cell named by its own x and y, so those must lie inside
    /// columns by rows. Two tiles with the same coordinates both stay in the list, but only the
    /// later one keeps the cell. Each tile is given the whole sprite set loaded from the folder.
    /// </summary>
    void GetTilesAtStart()
    {
        PlatformTile[] tiles = FindObjectsOfType<PlatformTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            map[tiles[i].x, tiles[i].y] = tiles[i];
            tilesInPlay.Add(tiles[i]);
            tiles[i].autoTileSprites = Resources.LoadAll<Sprite>("Art/Tilesets/" + autoTileName);
        }

        BackgroundTile[] backdropTile = FindObjectsOfType<BackgroundTile>();
        for (int i = 0; i < backdropTile.Length; i++)
        {
            map2[backdropTile[i].x, backdropTile[i].y] = backdropTile[i];
            backdropTilesInPlay.Add(backdropTile[i]);
            backdropTile[i].autoTileSprites = Resources.LoadAll<Sprite>("Art/Tilesets/" + autoTileBackgroundName);
        }
    }

    /// <summary>
    /// Keeps tiles with an even autoTileID from 0 to 14, the set FindTiles treats as upward-facing,
    /// and returns one's position at random. Integer Random.Range excludes its upper bound, so any
    /// index is valid for a non-empty list; an empty list makes the indexing throw.
    /// </summary>
    public Vector3 FindRandomFloorTile()
    {
        List<PlatformTile> upTiles = new List<PlatformTile>();

        for (int i = 0; i < tilesInPlay.Count; i++)
        {
            if (tilesInPlay[i].autoTileID == 0 || tilesInPlay[i].autoTileID == 2 || tilesInPlay[i].autoTileID == 4 || tilesInPlay[i].autoTileID == 6 || tilesInPlay[i].autoTileID == 8 || tilesInPlay[i].autoTileID == 10 || tilesInPlay[i].autoTileID == 12 || tilesInPlay[i].autoTileID == 14)
            {
                upTiles.Add(tilesInPlay[i]);
            }
        }

        int tileIndex = Random.Range(0, upTiles.Count);
        return upTiles[tileIndex].transform.position;
    }

    /// <summary>
    /// The tile leaves both the list and the grid before the rebuild, so its former neighbours drop
    /// the link and pick new sprites. Example: removing (4,6) leaves (4,5) without a Bottom
    /// neighbour.
    /// </summary>
    public void RemoveTileFromMap(PlatformTile tile)
    {
        tilesInPlay.Remove(tile);

        map[tile.x, tile.y] = null;

        SetTiles();
    }

    /// <summary>
    /// For each tile, links or unlinks all four sides from the grid, then calls SetSprite;
    /// unlinking clears stale links after a removal. There are no bounds checks, so every tile
    /// needs 1 ≤ x ≤ columns - 2 and 1 ≤ y ≤ rows - 2. Example: a tile at (3,5) reads Bottom (3,6),
    /// Right (4,5), Left (2,5) and Top (3,4).
    /// </summary>
    public void SetTiles()
    {
        for (int i = 0; i < tilesInPlay.Count; i++)
        {
            if (map[tilesInPlay[i].x, tilesInPlay[i].y + 1] != null)
            {
                tilesInPlay[i].AddNeighbour(Sides.Bottom, map[tilesInPlay[i].x, tilesInPlay[i].y + 1]);
            }
            else
            {
                tilesInPlay[i].RemoveNeighbour(Sides.Bottom);
            }
            if (map[tilesInPlay[i].x + 1, tilesInPlay[i].y] != null)
            {
                tilesInPlay[i].AddNeighbour(Sides.Right, map[tilesInPlay[i].x + 1, tilesInPlay[i].y]);
            }
            else
            {
                tilesInPlay[i].RemoveNeighbour(Sides.Right);
            }
            if (map[tilesInPlay[i].x - 1, tilesInPlay[i].y] != null)
            {
                tilesInPlay[i].AddNeighbour(Sides.Left, map[tilesInPlay[i].x - 1, tilesInPlay[i].y]);
            }
            else
            {
                tilesInPlay[i].RemoveNeighbour(Sides.Left);
            }
            if (map[tilesInPlay[i].x, tilesInPlay[i].y - 1] != null)
            {
                tilesInPlay[i].AddNeighbour(Sides.Top, map[tilesInPlay[i].x, tilesInPlay[i].y - 1]);
            }
            else
            {
                tilesInPlay[i].RemoveNeighbour(Sides.Top);
            }

            tilesInPlay[i].SetSprite();
        }
    }

    /// <summary>
    /// Uses the same lookup and index limits on map2, but only adds links; it runs once, from
    /// Start.
    /// </summary>
    void SetBackGroundTiles()
    {
        for (int i = 0; i < backdropTilesInPlay.Count; i++)
        {
            if (map2[backdropTilesInPlay[i].x, backdropTilesInPlay[i].y + 1] != null)
            {
                backdropTilesInPlay[i].AddNeighbour(Sides.Bottom, map2[backdropTilesInPlay[i].x, backdropTilesInPlay[i].y + 1]);
            }
                
            if (map2[backdropTilesInPlay[i].x + 1, backdropTilesInPlay[i].y] != null)
            {
                backdropTilesInPlay[i].AddNeighbour(Sides.Right, map2[backdropTilesInPlay[i].x + 1, backdropTilesInPlay[i].y]);
            }
               
            if (map2[backdropTilesInPlay[i].x - 1, backdropTilesInPlay[i].y] != null)
            {
                backdropTilesInPlay[i].AddNeighbour(Sides.Left, map2[backdropTilesInPlay[i].x - 1, backdropTilesInPlay[i].y]);
            }
                
            if (map2[backdropTilesInPlay[i].x, backdropTilesInPlay[i].y - 1] != null)
            {
                backdropTilesInPlay[i].AddNeighbour(Sides.Top, map2[backdropTilesInPlay[i].x, backdropTilesInPlay[i].y - 1]);
            }

            backdropTilesInPlay[i].SetSprite();
        }
    }

    /// <summary>
    /// A tile can join several lists. For example, ID 0 counts as upward, downward, left and right
    /// facing.
    /// </summary>
    public void FindTiles()
    {
        for (int i = 0; i < tilesInPlay.Count; i++)
        {
            if (tilesInPlay[i].autoTileID == 0 || tilesInPlay[i].autoTileID == 2 || tilesInPlay[i].autoTileID == 4 || tilesInPlay[i].autoTileID == 6 || tilesInPlay[i].autoTileID == 8 || tilesInPlay[i].autoTileID == 10 || tilesInPlay[i].autoTileID == 12 || tilesInPlay[i].autoTileID == 14)
            {
                // Upward tiles marked as player spawns go to playerSpawnTiles with no decoration.
                // Those marked isNoSpawnTile join no list and get no decoration, which keeps
                // hazards and crates off them.
                if (!tilesInPlay[i].isPlayerSpawnPoint)
                {
                    if(!tilesInPlay[i].isNoSpawnTile)
                    {
                        upwardFacingTiles.Add(tilesInPlay[i].gameObject);

                        // grass
                        int grassPercentGenerator = Random.Range(0, 100);
                        int treePercentGenerator = Random.Range(0, 100);

                        if (grassPercentGenerator < grassPercent)
                        {
                            GameObject tempGrass = Instantiate(autoGrass[Random.Range(0, autoGrass.Length)],
                            new Vector3(tilesInPlay[i].transform.position.x, tilesInPlay[i].transform.position.y + 1, tilesInPlay[i].transform.position.z), Quaternion.identity);

                            tempGrass.transform.parent = tilesInPlay[i].transform;
                        }
                        
                        // trees
                        if (tilesInPlay[i].y - 4 >= 0)
                        {
                            if (tilesInPlay[i].autoTileID == 6 || tilesInPlay[i].autoTileID == 14)
                            {
                                if (treePercentGenerator < treePercent && map[tilesInPlay[i].x, tilesInPlay[i].y - 1] == null && map[tilesInPlay[i].x, tilesInPlay[i].y - 2] == null && map[tilesInPlay[i].x, tilesInPlay[i].y - 3] == null && map[tilesInPlay[i].x, tilesInPlay[i].y - 4] == null
                                    && map[tilesInPlay[i].x + 1, tilesInPlay[i].y - 1] == null && map[tilesInPlay[i].x + 1, tilesInPlay[i].y - 2] == null && map[tilesInPlay[i].x + 1, tilesInPlay[i].y - 3] == null && map[tilesInPlay[i].x + 1, tilesInPlay[i].y - 4] == null
                                    && map[tilesInPlay[i].x - 1, tilesInPlay[i].y - 1] == null && map[tilesInPlay[i].x - 1, tilesInPlay[i].y - 2] == null && map[tilesInPlay[i].x - 1, tilesInPlay[i].y - 3] == null && map[tilesInPlay[i].x - 1, tilesInPlay[i].y - 4] == null)
                                {
                                    // Sits at the same point as the grass, and the two rolls are
                                    // independent, so one tile can get both. Parenting to the tile
                                    // makes it move and be destroyed with that tile.
                                    GameObject tempTree = Instantiate(autoTrees[Random.Range(0, autoTrees.Length)],
                                        new Vector3(tilesInPlay[i].transform.position.x, tilesInPlay[i].transform.position.y + 1, tilesInPlay[i].transform.position.z), Quaternion.identity);

                                    tempTree.transform.parent = tilesInPlay[i].transform;
                                }
                            }
                        }
                       
                    }
                    
                }
                else
                {
                    playerSpawnTiles.Add(tilesInPlay[i].gameObject);
                }

                // Checked on every upward-facing tile, including spawn and no-spawn tiles. The
                // flag is not parented to the tile.
                if(tilesInPlay[i].isFlagSpawnPoint)
                {
                    Instantiate(flag, new Vector3(tilesInPlay[i].transform.position.x, tilesInPlay[i].transform.position.y + 1, tilesInPlay[i].transform.position.z), Quaternion.identity);
                }
            }

            // IDs 0 to 7 count as downward-facing; the two checks below use their own ID sets for
            // left and right.
            if (tilesInPlay[i].autoTileID == 0 || tilesInPlay[i].autoTileID == 1 || tilesInPlay[i].autoTileID == 2 || tilesInPlay[i].autoTileID == 3 || tilesInPlay[i].autoTileID == 4 || tilesInPlay[i].autoTileID == 5 || tilesInPlay[i].autoTileID == 6 || tilesInPlay[i].autoTileID == 7)
            {
                downwardFacingTiles.Add(tilesInPlay[i].gameObject);
            }
            if (tilesInPlay[i].autoTileID == 0 || tilesInPlay[i].autoTileID == 4 || tilesInPlay[i].autoTileID == 5 || tilesInPlay[i].autoTileID == 12 || tilesInPlay[i].autoTileID == 13)
            {
                leftFacingTiles.Add(tilesInPlay[i].gameObject);
            }
            if (tilesInPlay[i].autoTileID == 0 || tilesInPlay[i].autoTileID == 2 || tilesInPlay[i].autoTileID == 3 || tilesInPlay[i].autoTileID == 10 || tilesInPlay[i].autoTileID == 11)
            {
                rightFacingTiles.Add(tilesInPlay[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Uses grassPercent, not a separate value, as the chance of a root one world unit below each
    /// downward-facing tile.
    /// </summary>
    void PlaceRoots()
    {
        for (int i = 0; i < downwardFacingTiles.Count; i++)
        {
            int percentGenerator = Random.Range(0, 100);

            if (percentGenerator < grassPercent)
            {
                GameObject tempRoot = Instantiate(autoRoots[Random.Range(0, autoRoots.Length)],
                    new Vector3(downwardFacingTiles[i].transform.position.x, downwardFacingTiles[i].transform.position.y - 1, downwardFacingTiles[i].transform.position.z), Quaternion.identity);

                tempRoot.transform.parent = downwardFacingTiles[i].transform;
            }
        }
    }

    /// <summary>
    /// Team modes bucket spawn tiles by teamNumber, which must be 0 to 3 to index the four lists.
    /// Red, Blue, Green and Yellow map to buckets 0 to 3. Each player takes and removes the first
    /// tile of their bucket, so two Red players get the first two Red tiles, and each team needs at
    /// least as many tiles as players.
    /// </summary>
    void PlacePlayers()
    {
        if(gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag || gameManager.gameType == PersistentGameManager.GameType.TeamDeathmatch)
        {
            List<GameObject>[] tempTeams = new List<GameObject>[4];

            for (int i = 0; i < tempTeams.Length; i++)
            {
                tempTeams[i] = new List<GameObject>();
            }
            
            for (int i = 0; i < playerSpawnTiles.Count; i++)
            {
                tempTeams[playerSpawnTiles[i].GetComponent<PlatformTile>().teamNumber].Add(playerSpawnTiles[i]);
            }

            for (int i = 0; i < gameManager.numberOfPlayers; i++)
            {
                if(gameManager.players[i].team == PersistentGameManager.Team.Red)
                {
                    Instantiate(player, new Vector3(tempTeams[0][0].transform.position.x, tempTeams[0][0].transform.position.y + 1, 0), Quaternion.identity);
                    tempTeams[0].RemoveAt(0);
                }
                else if (gameManager.players[i].team == PersistentGameManager.Team.Blue)
                {
                    Instantiate(player, new Vector3(tempTeams[1][0].transform.position.x, tempTeams[1][0].transform.position.y + 1, 0), Quaternion.identity);
                    tempTeams[1].RemoveAt(0);
                }
                else if (gameManager.players[i].team == PersistentGameManager.Team.Green)
                {
                    Instantiate(player, new Vector3(tempTeams[2][0].transform.position.x, tempTeams[2][0].transform.position.y + 1, 0), Quaternion.identity);
                    tempTeams[2].RemoveAt(0);
                }
                else if (gameManager.players[i].team == PersistentGameManager.Team.Yellow)
                {
                    Instantiate(player, new Vector3(tempTeams[3][0].transform.position.x, tempTeams[3][0].transform.position.y + 1, 0), Quaternion.identity);
                    tempTeams[3].RemoveAt(0);
                }
            }

        }
        else
        {
            // Player i gets the i-th spawn tile in FindTiles order, so there must be at least
            // numberOfPlayers spawn tiles.
            for (int i = 0; i < gameManager.numberOfPlayers; i++)
            {
                Instantiate(player, new Vector3(playerSpawnTiles[i].transform.position.x, playerSpawnTiles[i].transform.position.y + 1, 0), Quaternion.identity);
            }
        }

        // Called only after every player object has been created.
        gameManager.SetupPlayers();
    }

    /// <summary>
    /// Each pick removes its tile, so no two hazards share one. Once the list runs out, the next
    /// pick indexes an empty list.
    /// </summary>
    void PlaceHazards()
    {
        for (int i = 0; i < maxNumHazards; i++)
        {
            int tileIndex = Random.Range(0, upwardFacingTiles.Count);
            Instantiate(hazards[Random.Range(0, hazards.Length)],
                new Vector3(upwardFacingTiles[tileIndex].transform.position.x, upwardFacingTiles[tileIndex].transform.position.y + 1, 0), Quaternion.identity);
            upwardFacingTiles.RemoveAt(tileIndex);
        }
    }

    void PlacePowerups()
    {
        // GrenadesOnly places no crates at all.
        if(gameManager.weaponsAllowed != PersistentGameManager.WeaponsAllowed.GrenadesOnly)
        {
            for (int i = 0; i < maxNumCrates; i++)
            {
                int tileIndex = Random.Range(0, upwardFacingTiles.Count);

                if (gameManager.allowGoldenCrates)
                {
                    // Integer Random.Range(0, 20) yields 0 to 19, so rounding changes nothing, and
                    // a gold crate appears when the roll is 1, a 1 in 20 chance.
                    int goldGenerator = Mathf.RoundToInt(Random.Range(0, 20));
                    if (goldGenerator == 1)
                    {
                        Instantiate(goldCrate,
                            new Vector3(upwardFacingTiles[tileIndex].transform.position.x, upwardFacingTiles[tileIndex].transform.position.y + 1, 0), Quaternion.identity);
                    }
                    else
                    {
                        Instantiate(standardCrate,
                        new Vector3(upwardFacingTiles[tileIndex].transform.position.x, upwardFacingTiles[tileIndex].transform.position.y + 1, 0), Quaternion.identity);
                    }
                }
                else
                {
                    Instantiate(standardCrate,
                        new Vector3(upwardFacingTiles[tileIndex].transform.position.x, upwardFacingTiles[tileIndex].transform.position.y + 1, 0), Quaternion.identity);
                }

                // Removed in every branch, so crates never stack on each other or on hazards.
                upwardFacingTiles.RemoveAt(tileIndex);
            }
        }
    }

    /// <summary>
    /// In TurkeyHunt, waits one second and then starts the game through the scene's LevelManager.
    /// Other modes hand the players to the main camera at once and start nothing here.
    /// </summary>
    IEnumerator FinishSetup()
    {
        if(gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt)
        {
            yield return new WaitForSeconds(1.0f);
            FindObjectOfType<LevelManager>().StartGame();
        }
        else
        {
            Camera.main.GetComponent<CameraZoomFollow>().GetPlayers();
        }   
    }
}

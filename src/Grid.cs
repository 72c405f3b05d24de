/*
 * Builds and owns the tile map as a two-dimensional array of Cell values. On a new game, Awake
 * fills the array with stone, randomly placed scrap and crystal deposits with bonus zones around
 * them, a border of Limit cells, the player base, the enemy spawn and a corridor between them. On
 * a reload, Awake takes the saved array instead. Start then places the starting rooms or restores
 * saved storage, and Update streams the cells to MapRead in batches until a final pass restores
 * saved managers and refreshes electricity and rooms. Other classes read and write single cells
 * through the singleton's accessors, and SaveGrid stores the array with related game state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    [Header("Grid Parameters")]
    [SerializeField] private Vector2Int gridSize = new Vector2Int(100, 100);
    [SerializeField] private int cellScale = 10;
    /// <summary>
    /// Number of cells ReadPerFrame sends to MapRead each frame; with 0 the stream never advances
    /// and the final pass never runs.
    /// </summary>
    [SerializeField] private int cellLoadedPerFrame;
    /// <summary>
    /// Width of the band of Limit cells on every side; it also offsets the base and the spawn from
    /// the bottom and top edges.
    /// </summary>
    [SerializeField] private int limiteGrid;

    [Header("Noise Parameters")]
    [SerializeField][Range(0, 100f)] private float pourcentNoise;
    [SerializeField][Range(0, 100f)][Tooltip("Value near 0 is Ress1, the rest is Ress2")] private float pourcentSpawn;
    /// <summary>
    /// Largest arm length of the bonus zone grown around a deposit: x for scrap, y for crystal.
    /// </summary>
    [SerializeField] private Vector2Int ressourceExpansion;

    private Cell[,] grid;

    private Vector2Int playerBasePos = Vector2Int.zero;
    private Vector2Int enemiesSpawnPos = Vector2Int.zero;

    private List<RessourcesParameters> ressourcesGrid;

    /// <summary>
    /// Corridor cells collected in Awake and built through Build in Start.
    /// </summary>
    private List<Vector2Int> startCorridor = new List<Vector2Int>();

    public bool canLoad = true;
    private bool hasStartLoading;
    /// <summary>
    /// Next cell to stream; x is the column and y walks up that column.
    /// </summary>
    private Vector2Int currIndexStream = Vector2Int.zero;

    /// <summary>
    /// Running count of streamed cells, turned into a 0 to 1 fraction by GetProgressionLoading.
    /// </summary>
    public float currLoading;

    private static Grid instance;
    public static Grid Instance { get { return instance; } }

    private void Awake()
    {
        // The first Grid becomes the singleton; a later one still runs Awake but does not replace
        // it.
        if (instance == null)
        {
            instance = this;
        }

        // Runs for new and reloaded games alike; on a reload, the saved upgrades are loaded back
        // at the end of ReadPerFrame.
        UpgradeHistory.ResetAll();

        grid = new Cell[gridSize.x, gridSize.y];
        // With a 100 by 100 grid and limiteGrid 5, the base sits at (50, 10) and the spawn at (50,
        // 93).
        playerBasePos = new Vector2Int(gridSize.x / 2, limiteGrid + 5);
        enemiesSpawnPos = new Vector2Int(gridSize.x / 2, gridSize.y - limiteGrid - 2);
        if (!GameManager.Instance.ReloadSave)
        {
            
            ressourcesGrid = new List<RessourcesParameters>();
            // Hands the two room positions to MapFile, which writes them as the default rooms when
            // a map is saved.
            MapFile.GetDefaultRoomsPos(playerBasePos, enemiesSpawnPos);
            if (GameManager.Instance.IsInTutorial)
            {
                SeedSystem.SetSeed(1437055007);
            }
            else
            {
                SeedSystem.GenerateRandomSeed();
            }
            

            for (int y = 0; y < gridSize.y; y++)
            {
                for (int x = 0; x < gridSize.x; x++)
                {
                    grid[x, y].link = false;
                    grid[x, y].canVerifyElectricityState = true;
                    grid[x, y].extractMode = -1;

                    // Coordinates are stretched by 1/0.3, so cell 3 samples at 10, and each cell
                    // then adds its own random integer offset on both axes.
                    Vector2 pos = new Vector2(x / 0.3f, y / 0.3f);
                    float noise = Mathf.PerlinNoise(pos.x + Random.Range(-100000, 100000), pos.y + Random.Range(-100000, 100000));
                    grid[x, y].noiseValue = noise;

                    float noiseRate = (grid[x, y].noiseValue) * 100;

                    // The branches are tried in order, so the base, the spawn and the corridor
                    // take priority over deposits.
                    if (x == playerBasePos.x && y == playerBasePos.y)
                    {
                        grid[x, y].cellType = CellType.PlayerBase;
                        grid[x, y].isConnect = true;
                        grid[x, y].connect = true;
                    }
                    else if (x == enemiesSpawnPos.x && y == enemiesSpawnPos.y)
                    {
                        grid[x, y].cellType = CellType.EnemiesSpawn;
                        grid[x, y].isConnect = true;
                        grid[x, y].connect = true;
                    }
                    else if (x == playerBasePos.x && y > playerBasePos.y + 2 && x == enemiesSpawnPos.x && y < enemiesSpawnPos.y - 1)
                    {
                        grid[x, y].cellType = CellType.Path;
                        startCorridor.Add(new Vector2Int(x, y));
                    }
                    else if (noiseRate < pourcentNoise)
                    {
                        // With pourcentSpawn 30, about 30 percent of deposits become scrap and the
                        // rest crystal.
                        float spawnRate = Random.Range(0f, 100f);
                        if (spawnRate <= pourcentSpawn)
                        {
                            grid[x, y].cellType = CellType.Scrap;
                            ressourcesGrid.Add(new RessourcesParameters(new Vector2Int(x, y), ressourceExpansion.x, CellType.Scrap));
                        }
                        else
                        {
                            grid[x, y].cellType = CellType.Crystaline;
                            ressourcesGrid.Add(new RessourcesParameters(new Vector2Int(x, y), ressourceExpansion.y, CellType.Crystaline));
                        }
                    }
                    else grid[x, y].cellType = CellType.Stone;

                    // Border cells are forced to Limit after the type test, and any deposit entry
                    // just added for them is removed so no bonus zone grows from the border.
                    if (x < limiteGrid || y < limiteGrid || x >= gridSize.x - limiteGrid || y >= gridSize.y - limiteGrid)
                    {
                        grid[x, y].cellType = CellType.Limit;
                        if (ressourcesGrid.Count > 0)
                        {
                            int index = ressourcesGrid.FindIndex(n => n.pos.x == x && n.pos.y == y);
                            if (index != - 1)
                            {
                                ressourcesGrid.RemoveAt(index);
                            }
                        }
                    }
                }
            }
            // Second pass: around each deposit, four straight arms and four diagonal arms of
            // random length turn stone cells into bonus cells of the matching kind.
            for (int i = 0; i < ressourcesGrid.Count; i++)
            {
                int x = ressourcesGrid[i].pos.x;
                int y = ressourcesGrid[i].pos.y;
                int distance = ressourcesGrid[i].nbRessources;
                CellType resType = ressourcesGrid[i].ressourceType;

                // The integer Random.Range excludes its upper bound, so each arm length runs from
                // 0 to distance inclusive.
                int randomCardRight = Random.Range(0, distance + 1);
                int randomCardUp = Random.Range(0, distance + 1);
                int randomCardLeft = Random.Range(0, distance + 1);
                int randomCardDown = Random.Range(0, distance + 1);
                int[] cardinalRandomArr = new int[] { randomCardRight, randomCardUp, randomCardLeft, randomCardDown };

                for (int k = 0; k < cardinalRandomArr.Length; k++)
                {
                    // Walks from the far end of the arm inward; the cell j away gets a bonus of j/2,
                    // so an arm of 4 gives 0.5, 1, 1.5, 2 from nearest to farthest.
                    for (int j = cardinalRandomArr[k]; j > 0; j--)
                    {
                        Vector2Int pos = new Vector2Int(x, y);
                        switch (k)
                        {
                            case 0:
                                pos.x = x + j;
                                break;
                            case 1:
                                pos.y = y + j;
                                break;
                            case 2:
                                pos.x = x - j;
                                break;
                            case 3:
                                pos.y = y - j;
                                break;
                        }
                        if (CanBeAdjRess(pos.x, pos.y))
                        {
                            grid[pos.x, pos.y].bonusRessources = j / 2f;
                            grid[pos.x, pos.y].cellType = resType == CellType.Scrap ? CellType.AdjScrap : CellType.AdjCrystaline;
                        }
                        
                    }
                    // The same k then drives a diagonal arm with a fresh length: 0 goes +x +y, 1
                    // goes +x −y, 2 goes −x +y, 3 goes −x −y.
                    cardinalRandomArr[k] = Random.Range(0, distance + 1);

                    for (int j = cardinalRandomArr[k]; j > 0; j--)
                    {
                        Vector2Int pos = new Vector2Int(x, y);

                        switch (k)
                        {
                            case 0:
                                pos.x = x + j;
                                pos.y = y + j;
                                break;
                            case 1:
                                pos.x = x + j;
                                pos.y = y - j;
                                break;
                            case 2:
                                pos.x = x - j;
                                pos.y = y + j;
                                break;
                            case 3:
                                pos.x = x - j;
                                pos.y = y - j;
                                break;
                        }
                        // Only cells still of type Stone can take a bonus, so a cell already given
                        // another type (deposit, path, limit or an earlier bonus zone) is never
                        // overwritten.
                        if (CanBeAdjRess(pos.x, pos.y))
                        {
                            grid[pos.x, pos.y].bonusRessources = j / 2f;
                            grid[pos.x, pos.y].cellType = resType == CellType.Scrap ? CellType.AdjScrap : CellType.AdjCrystaline;
                        }
                    }
                }
            }
        }
        else
        {
            // Reads the array stored under "Map" by SaveGrid.
            grid = SaveSystem.GetSaveable<Cell[,]>("Map");
        }      
    }

    void Start()
    {
        if (!GameManager.Instance.ReloadSave)
        {

            // Both rooms get rotation 0 before Build places them.
            SetRotationCell(playerBasePos.x, playerBasePos.y, 0);
            SetRotationCell(enemiesSpawnPos.x, enemiesSpawnPos.y, 0);

            Build.Instance.EditGrid(0, playerBasePos.x, playerBasePos.y, CellType.UnRefStart, 0);
            Build.Instance.EditGrid(1, enemiesSpawnPos.x, enemiesSpawnPos.y, CellType.UnRefPortal, 0);

            for (int i = 0; i < startCorridor.Count; i++)
            {
                Build.Instance.EditGrid(2, startCorridor[i].x, startCorridor[i].y, CellType.UnRef, 0);
            }

            // Only a new game clears IsDead on every cell; a reloaded map keeps its saved flags.
            for (int y = 0; y < gridSize.y; y++)
            {
                for (int x = 0; x < gridSize.x; x++)
                {
                    grid[x, y].IsDead = false;
                }
            }

            GameObject.Find("SkillTreeManager").GetComponent<SkillTreeManager_V2>().LoadDataFromPerso();
        }
        else
        {
            // Restores the storage size and count that SaveGrid wrote under "UnitStorage" and
            // "UnitStorCount".
            UnitStorage.Instance.EditStorageSize(true, SaveSystem.GetSaveable<int>("UnitStorage"));
            UnitStorage.Instance.SetUnitStorLoaded(SaveSystem.GetSaveable<int>("UnitStorCount"));

            GameObject.Find("SkillTreeManager").GetComponent<SkillTreeManager_V2>().LoadDataFromSave();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Streaming stops when ReadPerFrame clears canLoad; ResetMap sets it again to restream.
        if (canLoad)
        {
            ReadPerFrame();
        }
    }

    void ReadPerFrame()
    {
        int cellsStreamed = 0;
        for (int i = 0; i < cellLoadedPerFrame; i++)
        {
            // Cells stream column by column: y runs through a whole column before x moves on.
            if (currIndexStream.x < gridSize.x)
            {
                MapRead.Instance.GenerateMap(currIndexStream.x, currIndexStream.y, grid[currIndexStream.x, currIndexStream.y].rotationState);
                cellsStreamed++;
                currIndexStream.y++;
                if (currIndexStream.y == gridSize.y)
                {
                    currIndexStream.x++;
                    // After the last column, y is left at gridSize.y and x equals gridSize.x, so
                    // the next iteration takes the final branch. With 10000 cells and 50 per
                    // frame, frames 1 to 200 stream and frame 201 finalizes on its first
                    // iteration.
                    if (currIndexStream.x != gridSize.x)
                    {
                        currIndexStream.y = 0;
                    }
                }
            }
            else
            {
                // Final pass, run once per stream: it stops Update from calling back, rewinds the
                // index and builds walls and pillars.
                canLoad = false;
                currIndexStream = new Vector2Int(0, 0);
                Build.Instance.ActiveWallAndPillarsEdit();
                Wall_PillarsManager.Instance.EditWall_Pillars();

                ///////////// SAUVEGARDE /////////////

                if (GameManager.Instance.ReloadSave)
                {
                   
                    // Saved rooms, traps, upgrades, flocks, resources, build tabs, bonuses and
                    // unlocks are restored only after every cell is streamed; clearing ReloadSave
                    // keeps a later restream from loading the save again.
                    SaveRoomManager.Instance.LoadFromFile();
                    SaveTrapManager.Instance.LoadFromFile();
                    UpgradeHistory.LoadUpgrade(UpgradeHistory.EntityType.Soldier);
                    UpgradeHistory.LoadUpgrade(UpgradeHistory.EntityType.Healer);
                    UpgradeHistory.LoadUpgrade(UpgradeHistory.EntityType.Mecha);
                    UpgradeHistory.LoadUpgrade(UpgradeHistory.EntityType.Minigun);
                    UpgradeHistory.LoadUpgrade(UpgradeHistory.EntityType.Emp);
                    UpgradeHistory.LoadUpgrade(UpgradeHistory.EntityType.FlameThrower);
                    UnitSelection.Instance.SoldierFlock.LoadFlock();
                    UnitSelection.Instance.HealerFlock.LoadFlock();
                    UnitSelection.Instance.MechaFlock.LoadFlock();
                    UnitSelection.Instance.WorkerFlock.LoadFlock();
                    UnitSelection.Instance.AlienFlock.LoadFlock();
                    UnitSelection.Instance.EnemyHealerFlock.LoadFlock();
                    UnitSelection.Instance.EnemyMechaFlock.LoadFlock();
                    ValueManager.Instance.SetValue(SaveSystem.GetSaveable<int>("Ressources_Scrap"), SaveSystem.GetSaveable<int>("Ressources_Cryst"));
                    GameController.Instance.SetBuildCurrentTab(SaveSystem.GetSaveable<int[]>("CurrentBuildTab"));
                    GameController.Instance.SetBuildMaxTab(SaveSystem.GetSaveable<int[]>("MaxBuildTab"));
                    GameController.Instance.RessourcesBonus = SaveSystem.GetSaveable<int[]>("RessourcesBonus");
                    TierBuilding.Instance.Unlock = SaveSystem.GetSaveable<bool[]>("Unlock");
                    TierBuilding.Instance.UpdateRoom();
                    GameManager.Instance.ReloadSave = false;
                }

                // Runs for new and reloaded games once the final pass has reached this point.
                ElectricityManager.Instance.ConnectedRoom();
                RoomManager.Instance.EditRoom();

                break;
            }
        }

        // Only cells actually sent to MapRead are counted, so the final frame adds nothing.
        currLoading += cellsStreamed;
    }

    /// <summary>
    /// True only for an in-bounds cell whose type is still Stone.
    /// </summary>
    bool CanBeAdjRess(int _posX, int _posY)
    {
        // Arms that run past the grid edge are dropped cell by cell by this bounds check.
        if (_posX >= 0 && _posX < gridSize.x && _posY >= 0 && _posY < gridSize.y)
        {
            if (grid[_posX, _posY].cellType == CellType.Stone)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// These accessors index the array directly with no bounds check, so coordinates outside
    /// gridSize throw IndexOutOfRangeException.
    /// </summary>
    public void SetRotationCell(int x, int y, int _rId) { grid[x, y].rotationState = _rId; }
    public int GetRotationCell(int x, int y) { return grid[x, y].rotationState; }
    public void ModifieCell(int x, int y, CellType _type) { grid[x, y].cellType = _type; }
    public CellType GetCellType(int x, int y) { return grid[x, y].cellType; }
    public bool GetCellPath(int x, int y) { return grid[x, y].path; }
    public void SetCellPath(int x, int y, bool state) { grid[x, y].path = state; }
    public bool GetCellElectrified(int x, int y) { return grid[x, y].electrified; }
    public void SetCellElectrified(int x, int y, bool state) { grid[x, y].electrified = state; }
    public void SetConnectedRoom(int x, int y, bool state) { grid[x, y].connect = state; }
    public bool GetCellRoomAdded(int x, int y) { return grid[x, y].roomAdded; }
    public float GetCellMineral(int x, int y) { return grid[x, y].bonusRessources; }
    public void SetCellRoomAdded(int x, int y, bool state) { grid[x, y].roomAdded = state; }
    public bool GetConnectedRoom(int x, int y) { return grid[x, y].connect; }


    /// <summary>
    /// Clears the path flag on every cell; the loops cover the full grid, so the order of the loops
    /// has no effect.
    /// </summary>
    public void ResetCellPath()
    {
        for (int i = 0; i < gridSize.y; i++)
        {
            for (int j = 0; j < gridSize.x; j++)
            {
                grid[j, i].path = false;
            }
        }
    }
    public Vector2Int GetGridSize() { return gridSize; }
    public int GetGridScale() { return cellScale; }
    /// <summary>
    /// Grid coordinates are placed on x and z with y set to 0 and are not multiplied by cellScale.
    /// </summary>
    public Vector3 GetPortalPos() 
    {
        return new Vector3(enemiesSpawnPos.x, 0, enemiesSpawnPos.y); 
    }

    public Vector3 GetStartPos() { return new Vector3(playerBasePos.x, 0, playerBasePos.y); }

    public int GetLimitGrid()
    {
        return limiteGrid;
    }
    public bool GetStateElectricity(int _x, int _y) { return grid[_x, _y].canVerifyElectricityState; }
    public void SetStateElectricity(int _x, int _y, bool _stateElectricity) { grid[_x, _y].canVerifyElectricityState = _stateElectricity; }

    public bool GetIsdead(int _x, int _y) { return grid[_x, _y].IsDead; }
    public void SetIsDead(int _x, int _y, bool _IsDead) { grid[_x, _y].IsDead = _IsDead; }
    public void SetExtractMode(int _x, int _y, int _extractMode) { grid[_x, _y].extractMode = _extractMode; }
    public int GetExtractMode(int _x, int _y) { return grid[_x, _y].extractMode; }


    public void SetCellLink(int x, int y, bool state) { grid[x, y].link = state; }
    public bool GetCellLink(int x, int y) { return grid[x, y].link; }

    public void SetRoomPosPath(int x, int y, int roomX, int roomY) { grid[x, y].roomPosPath = new Vector2Int(roomX, roomY); }

    public bool GetBluePrinted(int x, int y) { return grid[x, y].bluePrinted; }
    public void SetBluePrinted(int x, int y, bool _blueprint) { grid[x, y].bluePrinted = _blueprint; }
    public Vector2Int GetRoomPosPath(int x, int y) { return grid[x, y].roomPosPath; }
    /// <summary>
    /// With 5000 of 10000 cells streamed this returns 0.5.
    /// </summary>
    public float GetProgressionLoading()
    {
        return currLoading / (gridSize.x * gridSize.y);
    }

    /// <summary>
    /// Restarts streaming from cell (0, 0) on the next Update and destroys every child GameObject
    /// of this object.
    /// </summary>
    public void ResetMap()
    {
        canLoad = true;
        currIndexStream = Vector2Int.zero;
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    //////// SAUVEGARDE ////////

    public void SaveGrid()
    {
        // The keys written here match the ones read back by Awake, Start and ReadPerFrame.
        SaveSystem.AddObjectToSaveable(GameManager.Instance.Faction, "Faction");
        SaveSystem.AddObjectToSaveable(GameManager.Instance.WaveName, "WaveName");
        SaveSystem.AddObjectToSaveable(grid, "Map");
        SaveSystem.AddObjectToSaveable(ValueManager.Instance.GetValue(0), "Ressources_Scrap");
        SaveSystem.AddObjectToSaveable(ValueManager.Instance.GetValue(1), "Ressources_Cryst");
        SaveSystem.AddObjectToSaveable(GameController.Instance.GetBuildCurrentTab(), "CurrentBuildTab");
        SaveSystem.AddObjectToSaveable(GameController.Instance.GetBuildMaxTab(), "MaxBuildTab");
        SaveSystem.AddObjectToSaveable(GameController.Instance.RessourcesBonus, "RessourcesBonus");
        SaveSystem.AddObjectToSaveable(TierBuilding.Instance.Unlock, "Unlock");
        SaveSystem.AddObjectToSaveable(UnitStorage.Instance.GetSize(), "UnitStorage");
        SaveSystem.AddObjectToSaveable(UnitStorage.Instance.UnitStor, "UnitStorCount");
    }
    //////// FIN SAUVEGARDE ////////
}

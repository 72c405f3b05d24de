using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's state hub: the room or trap type being placed (set by the build menu's buttons) and
/// its placing on a left click, the selected room or trap, the research bonuses, the build tabs
/// (rooms built and allowed per kind), the wave state and the end of the game.
/// </summary>
public class GameController : MonoBehaviour
{
    private static GameController instance;

    /// <summary>
    /// Rooms from this id on have a build tab (index = roomId - 3, in the order of
    /// UpgradeType.NbrConnector to NbrWorkshop); the corridor (2) has none.
    /// </summary>
    private const int FirstTabRoomId = 3;

    [Header("Building")]
    /// <summary>
    /// The rooms the build menu offers, found by their roomId (Build's ids: 2 corridor, then the
    /// room kinds).
    /// </summary>
    [SerializeField] private Room[] rooms;
    /// <summary>
    /// One placement preview per entry of rooms (or none): it follows the cell under the pointer
    /// with the overlap markers (LockPlaceActive).
    /// </summary>
    [SerializeField] private GameObject[] roomPreviews;
    /// <summary>
    /// The traps by type - 1 (1 EMP, 2 flamethrower, 3 minigun): their data (cost) and prefab.
    /// </summary>
    [SerializeField] private Trap[] traps;
    [SerializeField] private GameObject[] trapPrefabs;
    [SerializeField] private LayerMask floorLayer = 1 << 14; //"Floor (14)"
    [SerializeField] private LayerMask trapTileLayer = 1 << 15; //"Selectable (15)", where a free trap tile is

    [Header("Build tabs")]
    [SerializeField] private int[] buildCurrentTab = new int[8];
    [SerializeField] private int[] buildMaxTab = { 2, 2, 1, 1, 1, 1, 1, 1 };

    private int id_TypeRoom;
    private int id_TypeTrap;
    private int rotation;

    private int[] ressourcesBonus = new int[2];

    private bool inWave;
    private bool finalWave;
    private int enemyCount;
    private int currentEnemyCount;
    private float waveTimer;
    private bool hasEnded;

    #region Accesseurs

    public static GameController Instance { get { return instance; } }

    /// <summary>
    /// The room type being placed, 0 = none; choosing one drops the trap type.
    /// </summary>
    public int Id_TypeRoom
    {
        get { return id_TypeRoom; }
        set
        {
            id_TypeRoom = value;
            if (value > 0) id_TypeTrap = 0;
        }
    }

    /// <summary>
    /// The trap type being placed (1 EMP, 2 flamethrower, 3 minigun), 0 = none; choosing one drops
    /// the room type.
    /// </summary>
    public int Id_TypeTrap
    {
        get { return id_TypeTrap; }
        set
        {
            id_TypeTrap = value;
            if (value > 0) id_TypeRoom = 0;
        }
    }

    public GameObject CurrentSelection { get; set; }
    public int[] RessourcesBonus { get { return ressourcesBonus; } set { ressourcesBonus = value; } }
    public bool InWave { get { return inWave; } set { inWave = value; } }
    public bool FinalWave { get { return finalWave; } set { finalWave = value; } }
    /// <summary>
    /// Splits of the current wave not yet spent.
    /// </summary>
    public int EnemyCount { get { return enemyCount; } set { enemyCount = value; } }
    /// <summary>
    /// Enemies spawned and still alive.
    /// </summary>
    public int CurrentEnemyCount { get { return currentEnemyCount; } set { currentEnemyCount = value; } }
    public bool SkilTreeOpen { get; set; }
    public bool IsInCinematic { get; set; }
    public bool HasCameraArrived { get; set; }
    public bool CanLoadTuto { get; set; }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (Grid.Instance.canLoad) return;

        CheckEndGame();
        // The random events (power outages) count their time here.
        EventManager.ActiveRandomEvent();

        if (GameManager.Instance.IsPauseActivated || SkilTreeOpen || IsInCinematic) return;

        // R turns the room being placed by a quarter.
        if (id_TypeRoom > 0 && Input.GetKeyDown(KeyCode.R))
        {
            rotation = (rotation + 1) % 4;
        }
        bool onGrid = CellUnderPointer(out Vector2Int cell);
        UpdatePreviews(onGrid, cell);

        if (EventSystem.current.IsPointerOverGameObject()) return;

        // A right click gives up the placing.
        if (Input.GetMouseButtonDown(1) && (id_TypeRoom > 0 || id_TypeTrap > 0))
        {
            ClearSelectable();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            if (id_TypeRoom > 0 && onGrid)
            {
                PlaceRoom(cell.x, cell.y);
            }
            else if (id_TypeTrap > 0)
            {
                PlaceTrap();
            }
        }
    }

    #region Selection

    /// <summary>
    /// Deselects the selected room or trap and gives up the placing.
    /// </summary>
    public void ClearSelectable()
    {
        if (CurrentSelection != null)
        {
            ISelectableRoom selectable = CurrentSelection.GetComponent<ISelectableRoom>();
            if (selectable != null) selectable.Deselect();
        }
        CurrentSelection = null;
        id_TypeRoom = 0;
        id_TypeTrap = 0;
        rotation = 0;
        UpdatePreviews(false, Vector2Int.zero);
    }

    #endregion

    #region Building

    /// <summary>
    /// The grid cell under the pointer: where the ray meets the floor, or the ground plane (y = 0)
    /// when no floor is there; cell (x, y) is centred on (x·scale, y·scale).
    /// </summary>
    private bool CellUnderPointer(out Vector2Int cell)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector3 point;
        if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, floorLayer, QueryTriggerInteraction.Ignore))
        {
            point = hit.point;
        }
        else if (ray.direction.y < 0)
        {
            point = ray.GetPoint(-ray.origin.y / ray.direction.y);
        }
        else
        {
            cell = Vector2Int.zero;
            return false;
        }
        float scale = Grid.Instance.GetGridScale();
        cell = new Vector2Int(Mathf.RoundToInt(point.x / scale), Mathf.RoundToInt(point.z / scale));
        return InGrid(cell.x, cell.y);
    }

    private void UpdatePreviews(bool onGrid, Vector2Int cell)
    {
        for (int i = 0; i < roomPreviews.Length && i < rooms.Length; i++)
        {
            if (roomPreviews[i] == null) continue;
            bool shown = onGrid && rooms[i].roomId == id_TypeRoom;
            roomPreviews[i].SetActive(shown);
            if (shown)
            {
                roomPreviews[i].transform.position = new Vector3(cell.x * Grid.Instance.GetGridScale(), 0, cell.y * Grid.Instance.GetGridScale());
                roomPreviews[i].transform.eulerAngles = new Vector3(0, rotation * 90, 0);
            }
        }
    }

    /// <summary>
    /// Places the chosen room with its origin on the cell if it can be paid, its build tab has
    /// room left and every cell it covers is free ground.
    /// </summary>
    private void PlaceRoom(int x, int y)
    {
        Room room = GetRoom(id_TypeRoom);
        if (room == null) return;
        int tab = room.roomId - FirstTabRoomId;
        bool hasTab = tab >= 0 && tab < buildMaxTab.Length;

        if (!CanPay(room.cost) || (hasTab && buildCurrentTab[tab] >= buildMaxTab[tab]) || !IsFree(room, x, y, rotation))
        {
            return;
        }
        Pay(room.cost);
        if (hasTab) buildCurrentTab[tab]++;
        BuildRoom(room, x, y, rotation);
        SoundsManager.Play(SoundsName.BuildRoom_UI);
    }

    /// <summary>
    /// The room joins the grid (Build), gets its object (MapRead) and, for a gather room, the
    /// bonus of the deposits it covers; power, walls and the rooms enemies go for are refreshed
    /// a frame later, once the new room's scripts have started.
    /// </summary>
    private void BuildRoom(Room room, int x, int y, int rot)
    {
        Vector2[] footprint = Footprint(room, rot, false);
        CellType[] ground = new CellType[footprint.Length];
        for (int i = 0; i < footprint.Length; i++)
        {
            ground[i] = Grid.Instance.GetCellType(x + Mathf.CeilToInt(footprint[i].x), y + Mathf.CeilToInt(footprint[i].y));
        }

        Build.Instance.EditGrid(room.roomId, x, y, CellType.UnRef, rot);
        MapRead.Instance.GenerateMap(x, y, rot);

        GatherRoom gatherRoom = BuiltAt(x, y)?.GetComponent<GatherRoom>();
        if (gatherRoom != null)
        {
            // SetBonus reads the deposits under the footprint, which EditGrid has just covered:
            // it is shown the cells as they were, then the grid is put back.
            CellType[] built = new CellType[footprint.Length];
            for (int i = 0; i < footprint.Length; i++)
            {
                int cx = x + Mathf.CeilToInt(footprint[i].x);
                int cy = y + Mathf.CeilToInt(footprint[i].y);
                built[i] = Grid.Instance.GetCellType(cx, cy);
                Grid.Instance.ModifieCell(cx, cy, ground[i]);
            }
            gatherRoom.SetBonus(x, y, rot);
            for (int i = 0; i < footprint.Length; i++)
            {
                Grid.Instance.ModifieCell(x + Mathf.CeilToInt(footprint[i].x), y + Mathf.CeilToInt(footprint[i].y), built[i]);
            }
        }
        StartCoroutine(RefreshAfterBuild());
    }

    private IEnumerator RefreshAfterBuild()
    {
        yield return null;
        ElectricityManager.Instance.ConnectedRoom();
        Wall_PillarsManager.Instance.EditWall_Pillars();
        RoomManager.Instance.EditRoom();
    }

    /// <summary>
    /// The object MapRead made for the cell: the last of the Grid's children standing on it.
    /// </summary>
    private Transform BuiltAt(int x, int y)
    {
        Transform grid = Grid.Instance.transform;
        float scale = Grid.Instance.GetGridScale();
        for (int i = grid.childCount - 1; i >= 0; i--)
        {
            Transform child = grid.GetChild(i);
            if (Mathf.RoundToInt(child.position.x / scale) == x && Mathf.RoundToInt(child.position.z / scale) == y)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Free when the origin and every cell the room selects or digs are inside the map, not yet
    /// built on, and still stone, a deposit or a bonus zone.
    /// </summary>
    private bool IsFree(Room room, int x, int y, int rot)
    {
        if (!IsFreeCell(x, y)) return false;
        foreach (Vector2[] cells in new[] { Footprint(room, rot, true), Footprint(room, rot, false) })
        {
            foreach (Vector2 offset in cells)
            {
                if (!IsFreeCell(x + Mathf.CeilToInt(offset.x), y + Mathf.CeilToInt(offset.y))) return false;
            }
        }
        return true;
    }

    private bool IsFreeCell(int x, int y)
    {
        if (!InGrid(x, y) || Grid.Instance.GetCellRoomAdded(x, y)) return false;
        switch (Grid.Instance.GetCellType(x, y))
        {
            case CellType.Stone:
            case CellType.Scrap:
            case CellType.Crystaline:
            case CellType.AdjScrap:
            case CellType.AdjCrystaline:
                return true;
            default:
                return false;
        }
    }

    private bool InGrid(int x, int y)
    {
        Vector2Int size = Grid.Instance.GetGridSize();
        return x >= 0 && y >= 0 && x < size.x && y < size.y;
    }

    /// <summary>
    /// The cells a room selects (selection) or digs out (roomSuppr) for rotation rot (0 to 3).
    /// </summary>
    private Vector2[] Footprint(Room room, int rot, bool selection)
    {
        Vector2[] cells;
        switch (rot)
        {
            case 1:
                cells = selection ? room.roomSelection_Rotation_2 : room.roomSuppr_Rotation_2;
                break;
            case 2:
                cells = selection ? room.roomSelection_Rotation_3 : room.roomSuppr_Rotation_3;
                break;
            case 3:
                cells = selection ? room.roomSelection_Rotation_4 : room.roomSuppr_Rotation_4;
                break;
            default:
                cells = selection ? room.roomSelection_Rotation_1 : room.roomSuppr_Rotation_1;
                break;
        }
        return cells ?? new Vector2[0];
    }

    private Room GetRoom(int roomId)
    {
        foreach (Room room in rooms)
        {
            if (room != null && room.roomId == roomId) return room;
        }
        return null;
    }

    /// <summary>
    /// Puts the chosen trap on the free trap tile under the pointer if it can be paid; a tile
    /// still cooling down is on the None layer, out of the ray's reach.
    /// </summary>
    private void PlaceTrap()
    {
        if (id_TypeTrap > traps.Length || id_TypeTrap > trapPrefabs.Length) return;
        TrapGestion tile = TrapTileUnderPointer();
        Trap trap = traps[id_TypeTrap - 1];
        if (tile == null || !tile.PlacementPossible() || !CanPay(trap.cost))
        {
            return;
        }
        Pay(trap.cost);
        GameObject trapInstance = Instantiate(trapPrefabs[id_TypeTrap - 1], tile.transform.position, Quaternion.identity);
        tile.CreatedTrap(trapInstance, id_TypeTrap);
        SoundsManager.Play(SoundsName.BuildRoom_UI);
    }

    private TrapGestion TrapTileUnderPointer()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        for (int n = 0; n < 8; n++)
        {
            if (!Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, trapTileLayer))
            {
                return null;
            }
            TrapGestion tile = hit.transform.GetComponent<TrapGestion>();
            if (tile != null) return tile;
            ray = new Ray(hit.point, ray.direction);
        }
        return null;
    }

    /// <summary>
    /// A cost entry per resource (scrap, crystalline), lowered by the faction's construction
    /// reduction and rounded up.
    /// </summary>
    private int Cost(int[] cost, int ressource)
    {
        if (cost == null || ressource >= cost.Length) return 0;
        float reduction = GameManager.Instance.FactionStats.ConstructionReductionCost;
        return Mathf.CeilToInt(cost[ressource] * (reduction > 0 ? reduction : 1));
    }

    private bool CanPay(int[] cost)
    {
        return ValueManager.Instance.GetValue(0) >= Cost(cost, 0) && ValueManager.Instance.GetValue(1) >= Cost(cost, 1);
    }

    private void Pay(int[] cost)
    {
        ValueManager.Instance.UseValue(Cost(cost, 0), Cost(cost, 1));
    }

    #endregion

    #region Build tabs and research

    public int[] GetBuildCurrentTab() { return buildCurrentTab; }
    public int[] GetBuildMaxTab() { return buildMaxTab; }
    public void SetBuildCurrentTab(int[] tabs) { buildCurrentTab = tabs; }
    public void SetBuildMaxTab(int[] tabs) { buildMaxTab = tabs; }

    /// <summary>
    /// Research allows value more rooms of that tab's kind.
    /// </summary>
    public void UpgradeBuildTabValue(int tab, int value)
    {
        buildMaxTab[tab] += value;
    }

    /// <summary>
    /// Research adds to the resource bonus every gather room gets (index 0 scrap, 1 crystalline).
    /// </summary>
    public void Upgrade(int[] upgrades)
    {
        for (int i = 0; i < upgrades.Length && i < ressourcesBonus.Length; i++)
        {
            ressourcesBonus[i] += upgrades[i];
        }
    }

    #endregion

    #region Waves and end of game

    public void SetWaveTimer(float timer)
    {
        waveTimer = timer;
    }

    /// <summary>
    /// Defeat once the player base's cell is dead; victory once the final wave is on, all its
    /// splits are spent and no enemy is left.
    /// </summary>
    private void CheckEndGame()
    {
        if (hasEnded) return;
        Vector3 basePos = Grid.Instance.GetStartPos();
        if (Grid.Instance.GetIsdead((int)basePos.x, (int)basePos.z))
        {
            EndGame(false);
        }
        else if (finalWave && inWave && waveTimer <= 0 && enemyCount <= 0 && currentEnemyCount <= 0)
        {
            EndGame(true);
        }
    }

    private void EndGame(bool victory)
    {
        hasEnded = true;
        EndGameState.Instance.State = victory;
        SoundsManager.Stop(SoundsName.Battle_Ambiance);
        SoundsManager.Stop(SoundsName.CalmBetweenWaves_Ambiance);
        SoundsManager.Play(victory ? SoundsName.Victory_Ambiance : SoundsName.Defeat_Ambiance);
        SceneManager.LoadScene("EndGame");
    }

    #endregion
}

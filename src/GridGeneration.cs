/*
 * Generates a square map of resource cells and shows it as tiles coloured by cell type. Awake
 * fills a size by size array with weighted random types and places a start near the bottom middle
 * and a portal near the top. It tells Build about both cells, draws the tiles, traces a path
 * between the two with raycasts, and then destroys the drawn tiles. Pressing Escape clears the
 * tiles and redraws them. Other code reads and edits the array, indexed [x, y], through the
 * getters and setters at the end.
 */
using UnityEngine;

public class GridGeneration : MonoBehaviour
{

    [SerializeField]
    private GameObject[] prefab;
    [SerializeField]
    private Material[] materials;

    [SerializeField]
    private int size = 10;
    [SerializeField]
    private int scaleRoom = 10;

    private Vector3 startPos;
    private Vector3 portalPos;

    private CellGeneration[,] grid;

    private static GridGeneration instance;

    public static GridGeneration Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance == null)
            instance = this;
        Generation();
        // PathFinding must come after DrawGrid because it raycasts against objects in the scene
        // and reads the names of the hit objects, which DrawGrid sets to each cell's type name.
        DrawGrid();
        PathFinding();
        GridReset();
    }

    void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            GridReset();
            DrawGrid();
        }
    }

    private void Generation()
    {
        grid = new CellGeneration[size, size];
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                CellGeneration cell = new CellGeneration();
                cell.type = GetCellType();
                // The array is indexed [x, y]: j is the column and matches DrawGrid's tile
                // position j * scaleRoom on the x axis.
                grid[j, i] = cell;
            }
        }
        // Integer division sets the ranges. For example, with size 100 the start x falls in 45..54
        // and its y in 3..9, while the portal x falls in 40..59 and its y in 90..96; the loop
        // redraws the portal while it lands on the start cell.
        int posStartX = Random.Range(9*(size/20), 11 * (size / 20));
        int posStartY = Random.Range(3, size/10);

        int posPortalX = 0;
        int posPortalY = 0;

        do
        {
            posPortalX = Random.Range(4 * (size / 10), 6 * (size / 10));
            posPortalY = Random.Range(9*size/10, size-3);
        }
        while (posPortalX == posStartX && posPortalY == posStartY);

        startPos = new Vector3(posStartX, 0, posStartY);
        portalPos = new Vector3(posPortalX, 0, posPortalY);

        CellGeneration start = grid[posStartX, posStartY];
        CellGeneration portal = grid[posPortalX, posPortalY];

        start.type = CellTypeGeneration.Start;
        portal.type = CellTypeGeneration.Portal;

        SetRotationCell(posStartX, posStartY, 0);
        SetRotationCell(posPortalX, posPortalY, 0);

        // Build receives these two cells as UnRefStart and UnRefPortal, while this array keeps
        // them as Start and Portal.
        Build.Instance.EditGrid(0, posStartX, posStartY, CellType.UnRefStart,0);
        Build.Instance.EditGrid(1, posPortalX, posPortalY, CellType.UnRefPortal, 0);
    }

    private void PathFinding()
    {
        // The ray starts at the portal tile's world position, the cell times scaleRoom. way is an
        // offset in cells, but it points the same way as the world offset, since both ends scale
        // by scaleRoom.
        Vector3 start = new Vector3((int)portalPos.x*scaleRoom, 0, (int)portalPos.z*scaleRoom);
        Vector3 way = startPos-portalPos;

        int layerMask = LayerMask.GetMask("Default");
        RaycastHit hit;
        // At most size * 2 rays are cast, which is 200 for size 100, so the walk ends even if it
        // never reaches the start.
        for (int i = 0; i < size*2; i++)
        {
            if (Physics.Raycast(new Ray(start,way), out hit, Mathf.Infinity,layerMask, QueryTriggerInteraction.Collide))
            {
                // A tile's position divided by scaleRoom gives its cell: world (450, 0, 920) with
                // scale 10 is cell (45, 92).
                Vector2 pos = new Vector2(hit.transform.position.x/scaleRoom, hit.transform.position.z / scaleRoom);

                // When the hit differs from the current cell on both axes, it lies diagonally. The
                // walk then moves one cell toward it, trying +x, -x, +z and -z in that order. It
                // marks the entered cell as Path and aims the next ray from there at the start.
                if ((int)pos.x != start.x/scaleRoom && (int)pos.y != start.z/scaleRoom)
                {
                    if(pos.x+1 < size && pos.x > (start.x/scaleRoom) )
                    {
                        if (grid[((int)start.x / scaleRoom) + 1,(int)start.z/scaleRoom].type != CellTypeGeneration.UnRefStart && grid[((int)start.x / scaleRoom) + 1, (int)start.z / scaleRoom].type != CellTypeGeneration.UnRefPortal)
                        {
                            grid[((int)start.x / scaleRoom) + 1, (int)start.z / scaleRoom].type = CellTypeGeneration.Path;
                        }
                        start = new Vector3(start.x+scaleRoom,0,start.z);
                        way = startPos - new Vector3(start.x/scaleRoom, 0, start.z/scaleRoom);
                    }
                    else if(pos.x-1 > 0 && pos.x < (start.x/scaleRoom))
                    {
                        if (grid[((int)start.x / scaleRoom) - 1, (int)start.z / scaleRoom].type != CellTypeGeneration.UnRefStart && grid[((int)start.x / scaleRoom) - 1, (int)start.z / scaleRoom].type != CellTypeGeneration.UnRefPortal)
                        {
                            grid[((int)start.x / scaleRoom) - 1, (int)start.z / scaleRoom].type = CellTypeGeneration.Path;
                        }
                        start = new Vector3(start.x - scaleRoom, 0, start.z);
                        way = startPos - new Vector3(start.x / scaleRoom, 0, start.z / scaleRoom);
                    }
                    else if (pos.y+1 < size && pos.y > (start.z/scaleRoom))
                    {
                        if (grid[((int)start.x / scaleRoom), (int)start.z / scaleRoom +1].type != CellTypeGeneration.UnRefStart && grid[((int)start.x / scaleRoom), (int)start.z / scaleRoom + 1].type != CellTypeGeneration.UnRefPortal)
                        {
                            grid[((int)start.x / scaleRoom), (int)start.z / scaleRoom + 1].type = CellTypeGeneration.Path;
                        }
                        start = new Vector3(start.x, 0, start.z + scaleRoom);
                        way = startPos - new Vector3(start.x / scaleRoom, 0, start.z / scaleRoom);
                    }
                    else if (pos.y - 1 > 0 && pos.y < (start.z / scaleRoom))
                    {
                        if (grid[(int)start.x / scaleRoom, (int)start.z / scaleRoom - 1].type != CellTypeGeneration.UnRefStart && grid[(int)start.x / scaleRoom, (int)start.z / scaleRoom - 1].type != CellTypeGeneration.UnRefPortal)
                        {
                            grid[((int)start.x / scaleRoom), (int)start.z / scaleRoom - 1].type = CellTypeGeneration.Path;
                        }
                        start = new Vector3(start.x, 0, start.z - scaleRoom);
                        way = startPos - new Vector3(start.x / scaleRoom, 0, start.z / scaleRoom);
                    }
                }
                else if (hit.transform.name != "Start" && hit.transform.name != "Portal")
                {
                    if (hit.transform.name != "UnRefStart" && hit.transform.name != "UnRefPortal")
                        {
                            grid[(int)pos.x, (int)pos.y].type = CellTypeGeneration.Path;
                        }
                    if(hit.transform != null) 
                    {
                        way = startPos - hit.transform.gameObject.transform.position/scaleRoom;
                        start = hit.transform.gameObject.transform.position;
                    }
                    else if(hit.transform == null || hit.transform.name=="Start")
                    {
                        break;
                    }

                }
            }
        }
    }
    
    //draw grid system
    public void DrawGrid()
    {
        if (!Application.isPlaying)
            return;

        // Each call makes a new container from prefab[0] under this object, so GridReset's loop
        // over the children removes a whole drawing at once.
        GameObject objGrid = Instantiate(prefab[0], Vector3.zero, Quaternion.identity, transform);
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                CellGeneration cell = grid[j, i];

                Vector3 rowpos = new Vector3(j * scaleRoom, 0, i * scaleRoom);
                GameObject objCell = Instantiate(prefab[1], rowpos, Quaternion.identity, objGrid.transform);
                // materials is indexed by the numeric value of the cell type. The tile's name is
                // set to the type name, which PathFinding compares against.
                objCell.GetComponent<Renderer>().material = materials[(int)cell.type];

                objCell.name = cell.type.ToString();
            }
        }
    }

    //Function for cell generation
    private CellTypeGeneration GetCellType()
    {
        // The integer Random.Range excludes 200, giving 0 to 199. That makes Stone 145 in 200
        // (72.5%), Wood 25 (12.5%), Iron 15 (7.5%), Gold 10 (5%) and Diamond 5 (2.5%).
        int rng = Random.Range(0, 200);

        if (rng < 145)
            return CellTypeGeneration.Stone;
        else if (rng < 170)
            return CellTypeGeneration.Wood;
        else if (rng < 185)
            return CellTypeGeneration.Iron;
        else if (rng < 195)
            return CellTypeGeneration.Gold;
        else if (rng < 200)
            return CellTypeGeneration.Diamond;
        else
            return CellTypeGeneration.Stone;
    }

    //reset grid
    private void GridReset()
    {
        // Destroy takes effect at the end of the frame, so when DrawGrid follows in the same
        // frame, its new container briefly sits beside the old ones.
        foreach(Transform i in transform)
        {
            Destroy(i.gameObject);
        }
    }
    public void SetRotationCell(int x, int y, int _rId)
    {
        grid[x, y].rotationState = _rId;
    }

    public int GetRotationCell(int x, int y)
    {
        return grid[x, y].rotationState;
    }

    public void ModifieCell(int x, int y,CellTypeGeneration _type)
    {
        grid[x, y].type = _type;
    }

    // Getter Grid scaleRoom size
    public CellTypeGeneration GetCellType(int x,int y)
    {
        return grid[x,y].type;
    }
    public bool GetCellPath(int x, int y)
    {
        return grid[x,y].path;
    }
    public void SetCellPath(int x,int y, bool state)
    {
        grid[x, y].path = state;
    }
    public bool GetCellRoomAdded(int x, int y)
    {
        return grid[x, y].roomAdded;
    }
    public void SetCellRoomAdded(int x, int y, bool state)
    {
        grid[x, y].roomAdded = state;
    }
    /// <summary>
    /// Clears the path flag of every cell and leaves type, rotation and roomAdded as they are.
    /// </summary>
    public void ResetCellPath()
    {
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                grid[j, i].path = false;
            }
        }
    }
    public int GetGridSize()
    {
        return size;
    }
    public int GetGridScale()
    {
        return scaleRoom;
    }
    public Vector3 GetPortalPos(){return portalPos;}
    public Vector3 GetStartPos(){return startPos;}
}

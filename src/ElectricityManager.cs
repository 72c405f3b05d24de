using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Power of the map. A room or corridor is powered (Grid connect) when a chain of linked cells
/// joins it to the player base: each room's link cells (its doors, a corridor's own cell) join
/// the link cells beside them, and every cell of a room shares the power of the room's cell. A
/// room whose power is cut or that is dead passes no power on and gets none.
/// </summary>
public class ElectricityManager : MonoBehaviour
{
    #region Class members

    /// <summary>
    /// Power and death of each room's cell, as events and repairs set them; read from the grid
    /// the first time they are needed, so a reloaded map keeps its saved states.
    /// </summary>
    private bool[,] elecGrid;
    private bool[,] deadGrid;

    /// <summary>
    /// Cells around a connector room (the base among them) that its power reaches, as the range
    /// circle of its DrawCircle shows.
    /// </summary>
    [SerializeField] private float conectorRange;

    private static ElectricityManager instance;
    public static ElectricityManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    #region States

    private void InitGrids()
    {
        if (elecGrid != null) return;
        Vector2Int size = Grid.Instance.GetGridSize();
        elecGrid = new bool[size.x, size.y];
        deadGrid = new bool[size.x, size.y];
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                elecGrid[x, y] = Grid.Instance.GetStateElectricity(x, y);
                deadGrid[x, y] = Grid.Instance.GetIsdead(x, y);
            }
        }
    }

    public void EditElecGrid(int x, int y, bool state)
    {
        InitGrids();
        elecGrid[x, y] = state;
    }

    /// <summary>
    /// state is true when the room at that cell is dead.
    /// </summary>
    public void EditAliveGrid(int x, int y, bool state)
    {
        InitGrids();
        deadGrid[x, y] = state;
    }

    #endregion

    #region Power

    /// <summary>
    /// Recomputes the power of every cell from the player base, then reveals the wild cells near
    /// the powered rooms.
    /// </summary>
    public void ConnectedRoom()
    {
        InitGrids();
        Grid grid = Grid.Instance;
        Vector2Int size = grid.GetGridSize();

        // The link cells of each room, by the room's cell.
        Dictionary<Vector2Int, List<Vector2Int>> links = new Dictionary<Vector2Int, List<Vector2Int>>();
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (grid.GetCellLink(x, y) && IsRoomCell(x, y))
                {
                    Vector2Int room = grid.GetRoomPosPath(x, y);
                    if (!links.ContainsKey(room)) links[room] = new List<Vector2Int>();
                    links[room].Add(new Vector2Int(x, y));
                }
            }
        }

        // Flood from the base, room by room, through link cells side by side.
        HashSet<Vector2Int> powered = new HashSet<Vector2Int>();
        Queue<Vector2Int> queue = new Queue<Vector2Int>();
        Vector3 start = grid.GetStartPos();
        Vector2Int basePos = new Vector2Int((int)start.x, (int)start.z);
        if (CanCarryPower(basePos))
        {
            powered.Add(basePos);
            queue.Enqueue(basePos);
        }
        int[] sideX = { 0, 0, -1, 1 };
        int[] sideY = { 1, -1, 0, 0 };
        while (queue.Count > 0)
        {
            Vector2Int room = queue.Dequeue();
            if (!links.ContainsKey(room)) continue;
            foreach (Vector2Int cell in links[room])
            {
                for (int i = 0; i < sideX.Length; i++)
                {
                    Vector2Int next = new Vector2Int(cell.x + sideX[i], cell.y + sideY[i]);
                    if (next.x < 0 || next.y < 0 || next.x >= size.x || next.y >= size.y) continue;
                    if (!grid.GetCellLink(next.x, next.y) || !IsRoomCell(next.x, next.y)) continue;
                    Vector2Int nextRoom = grid.GetRoomPosPath(next.x, next.y);
                    if (powered.Contains(nextRoom) || !CanCarryPower(nextRoom)) continue;
                    powered.Add(nextRoom);
                    queue.Enqueue(nextRoom);
                }
            }
        }

        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                grid.SetConnectedRoom(x, y, IsRoomCell(x, y) && powered.Contains(grid.GetRoomPosPath(x, y)));
            }
        }

        BlockManager.Instance.UpdateHidden();
    }

    /// <summary>
    /// A cell of a room or corridor, footprint included (the wild cell types come first in
    /// CellType, up to Limit).
    /// </summary>
    private bool IsRoomCell(int x, int y)
    {
        return Grid.Instance.GetCellType(x, y) > CellType.Limit;
    }

    private bool CanCarryPower(Vector2Int room)
    {
        return elecGrid[room.x, room.y] && !deadGrid[room.x, room.y];
    }

    /// <summary>
    /// True when a powered connector room, or the base, is within range of that cell.
    /// </summary>
    public bool ConectorDist(Vector2 pos)
    {
        Vector2Int size = Grid.Instance.GetGridSize();
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                CellType type = Grid.Instance.GetCellType(x, y);
                if ((type == CellType.ConnectorRoom || type == CellType.PlayerBase) && Grid.Instance.GetConnectedRoom(x, y)
                    && Vector3.Distance(pos, new Vector2(x, y)) <= conectorRange)
                {
                    return true;
                }
            }
        }
        return false;
    }

    #endregion
}

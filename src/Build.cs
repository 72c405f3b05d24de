using UnityEngine;

/// <summary>
/// Writes rooms into the grid from their Room asset. Ids: 0 player base, 1 enemy portal, 2
/// corridor, then the room kinds in CellType order (3 connector, 4 gather, 5 barrack, 6 medic
/// center, 7 mecha factory, 8 upgrade, 9 quarters, 10 workshop).
/// </summary>
public class Build : MonoBehaviour
{
    #region Class members

    /// <summary>
    /// One asset per id; its offsets are taken from the room's cell.
    /// </summary>
    [SerializeField] private Room[] rooms;

    private static Build instance;
    public static Build Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Writes room id at (x, y) turned rotation quarter turns: the room's cell takes the room's
    /// type and rotation, the other cells it covers take type (the caller's footprint type), its
    /// door cells are linked, every cell of it points back to its cell, and the cells units cannot
    /// cross become NoPath.
    /// </summary>
    public void EditGrid(int id, int x, int y, CellType type, int rotation)
    {
        Room room = rooms[id];
        Grid grid = Grid.Instance;

        // The prototype map (GridGeneration) has no Grid: there the room's other cells take the
        // prototype's type of the same name, and its own cell keeps the type it was given.
        if (grid == null)
        {
            foreach (Vector2 offset in RoomSuppr(room, rotation))
                GridGeneration.Instance.ModifieCell(x + Mathf.CeilToInt(offset.x), y + Mathf.CeilToInt(offset.y),
                    (CellTypeGeneration)System.Enum.Parse(typeof(CellTypeGeneration), type.ToString()));
            return;
        }

        foreach (Vector2 offset in RoomSuppr(room, rotation))
            grid.ModifieCell(x + Mathf.CeilToInt(offset.x), y + Mathf.CeilToInt(offset.y), type);

        foreach (Vector2 offset in UnPathPart(room, rotation))
            grid.ModifieCell(x + Mathf.CeilToInt(offset.x), y + Mathf.CeilToInt(offset.y), CellType.NoPath);

        foreach (Vector2 offset in LinkPart(room, rotation))
            grid.SetCellLink(x + Mathf.CeilToInt(offset.x), y + Mathf.CeilToInt(offset.y), true);

        foreach (Vector2 offset in RoomPosPart(room, rotation))
            grid.SetRoomPosPath(x + Mathf.CeilToInt(offset.x), y + Mathf.CeilToInt(offset.y), x, y);

        grid.ModifieCell(x, y, GetRoomType(id));
        grid.SetRotationCell(x, y, rotation);
        grid.SetCellRoomAdded(x, y, true);
    }

    /// <summary>
    /// Wall refreshes wait until the whole map is in: the walls and doors all know their
    /// neighbours then.
    /// </summary>
    public void ActiveWallAndPillarsEdit()
    {
        Wall_PillarsManager.Instance.enabled = true;
    }

    #region Rooms

    /// <summary>
    /// The type of a room's own cell.
    /// </summary>
    private CellType GetRoomType(int id)
    {
        switch (id)
        {
            case 0: return CellType.PlayerBase;
            case 1: return CellType.EnemiesSpawn;
            case 2: return CellType.Path;
            default: return CellType.ConnectorRoom + (id - 3);
        }
    }

    // The asset holds one array per rotation, rotation 0 in the arrays named 1.
    private Vector2[] RoomSuppr(Room room, int rotation)
    {
        switch (rotation)
        {
            case 1: return room.roomSuppr_Rotation_2;
            case 2: return room.roomSuppr_Rotation_3;
            case 3: return room.roomSuppr_Rotation_4;
            default: return room.roomSuppr_Rotation_1;
        }
    }

    private Vector2[] UnPathPart(Room room, int rotation)
    {
        switch (rotation)
        {
            case 1: return room.UnPathPart_2;
            case 2: return room.UnPathPart_3;
            case 3: return room.UnPathPart_4;
            default: return room.UnPathPart_1;
        }
    }

    private Vector2[] LinkPart(Room room, int rotation)
    {
        switch (rotation)
        {
            case 1: return room.LinkPart_2;
            case 2: return room.LinkPart_3;
            case 3: return room.LinkPart_4;
            default: return room.LinkPart_1;
        }
    }

    private Vector2[] RoomPosPart(Room room, int rotation)
    {
        switch (rotation)
        {
            case 1: return room.RoomPosPart_2;
            case 2: return room.RoomPosPart_3;
            case 3: return room.RoomPosPart_4;
            default: return room.RoomPosPart_1;
        }
    }

    #endregion
}

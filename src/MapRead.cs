using UnityEngine;

/// <summary>
/// Builds each cell of the map as the Grid streams it in: the prefab of the cell's type, at the
/// cell, turned by its rotation, under the Grid. The cells a room covers besides its own
/// (footprint and NoPath types) have no prefab: the room's prefab spans them.
/// </summary>
public class MapRead : MonoBehaviour
{
    #region Class members

    /// <summary>
    /// One prefab per CellType, at the type's value.
    /// </summary>
    [SerializeField] private GameObject[] prefabs;

    private static MapRead instance;
    public static MapRead Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
        // The rooms of an earlier map are gone with their scene.
        EventManager.Clear();
    }

    public void GenerateMap(int x, int y, int rotationState)
    {
        CellType type = Grid.Instance.GetCellType(x, y);
        GameObject prefab = (int)type < prefabs.Length ? prefabs[(int)type] : null;
        if (prefab == null) return;

        int scale = Grid.Instance.GetGridScale();
        GameObject cell = Instantiate(prefab, new Vector3(x * scale, 0, y * scale), Quaternion.Euler(0, rotationState * 90, 0), Grid.Instance.transform);

        // Rooms that can be hurt are saved, and the room kinds are what enemies and events go for.
        Structure structure = cell.GetComponent<Structure>();
        if (structure != null)
        {
            SaveRoomManager.Instance.gm.Add(cell);
        }
        if (type >= CellType.ConnectorRoom && type <= CellType.WorkShop)
        {
            // Same id as Build's: the room kinds start at 3.
            EventManager.GetRoomInstantied(type - CellType.ConnectorRoom + 3, rotationState, cell.transform.position, structure);
            RoomManager.Instance.EditRoom();
        }
        if (type == CellType.PlayerBase)
        {
            // Enemies go for the base when no room is left.
            UnitManager.nexus = structure;
        }
    }
}

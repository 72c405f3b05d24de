using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves and restores the rooms of the map: MapRead lists every room built (gm); the save holds
/// each room's kind, cell and rotation, its life and its state (a gather room's extract and bonus,
/// the quarters built, the portal's wave), and loading puts them back on the rooms MapRead
/// rebuilt from the saved map.
/// </summary>
public class SaveRoomManager : MonoBehaviour
{
    #region Class members

    public List<GameObject> gm = new List<GameObject>();

    private static SaveRoomManager instance;
    public static SaveRoomManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    public void SaveFromFile()
    {
        List<GameObject> rooms = gm.FindAll(n => n != null);
        SaveSystem.AddObjectToSaveable(rooms.Count, "RoomsNb");
        for (int i = 0; i < rooms.Count; i++)
        {
            Vector2Int pos = GetCell(rooms[i]);
            float life = 0;
            int value_1 = 0;
            int value_2 = 0;

            GatherRoom gather = rooms[i].GetComponent<GatherRoom>();
            HabitationRoom habitation = rooms[i].GetComponent<HabitationRoom>();
            IScenariumable scenario = rooms[i].GetComponent<IScenariumable>();
            if (gather != null)
            {
                life = gather.SaveLifeFromFile();
                value_1 = (int)gather.GetExtract();
                // The deposits' bonus alone: GetBonus adds the production and the research bonus,
                // which the loaded game has already.
                value_2 = gather.GetBonus() - Mathf.CeilToInt(gather.GetProduction()) - GameController.Instance.RessourcesBonus[value_1];
            }
            else if (habitation != null)
            {
                life = habitation.SaveLifeFromFile();
                value_1 = habitation.GetHabitationNb();
            }
            else if (scenario != null)
            {
                value_1 = scenario.SaveFromFile();
            }

            SaveSystem.AddObjectToSaveable(Grid.Instance.GetCellType(pos.x, pos.y), "Room" + i + "_Type");
            SaveSystem.AddObjectToSaveable(pos, "Room" + i + "_Pos");
            SaveSystem.AddObjectToSaveable(Grid.Instance.GetRotationCell(pos.x, pos.y), "Room" + i + "_Rotation");
            SaveSystem.AddObjectToSaveable(life, "Room" + i + "_Life");
            SaveSystem.AddObjectToSaveable(value_1, "Room" + i + "_Value1");
            SaveSystem.AddObjectToSaveable(value_2, "Room" + i + "_Value2");
        }
    }

    /// <summary>
    /// Runs once the saved map is streamed in, so every saved room has been rebuilt at its cell.
    /// </summary>
    public void LoadFromFile()
    {
        int roomsNb = SaveSystem.GetSaveable<int>("RoomsNb");
        for (int i = 0; i < roomsNb; i++)
        {
            CellType type = SaveSystem.GetSaveable<CellType>("Room" + i + "_Type");
            Vector2Int pos = SaveSystem.GetSaveable<Vector2Int>("Room" + i + "_Pos");
            int rotation = SaveSystem.GetSaveable<int>("Room" + i + "_Rotation");
            float life = SaveSystem.GetSaveable<float>("Room" + i + "_Life");
            int value_1 = SaveSystem.GetSaveable<int>("Room" + i + "_Value1");
            int value_2 = SaveSystem.GetSaveable<int>("Room" + i + "_Value2");

            GameObject room = gm.Find(n => n != null && GetCell(n) == pos);
            if (room == null || Grid.Instance.GetCellType(pos.x, pos.y) != type) continue;

            GatherRoom gather = room.GetComponent<GatherRoom>();
            HabitationRoom habitation = room.GetComponent<HabitationRoom>();
            IScenariumable scenario = room.GetComponent<IScenariumable>();
            if (gather != null)
            {
                // The deposits under the room first, then the saved extract and bonus over them.
                gather.SetBonus(pos.x, pos.y, rotation);
                gather.SetExtract((Mineral)value_1);
                gather.LoadFromFile(value_1, value_2);
                gather.LoadLifeFromFile(life);
            }
            else if (habitation != null)
            {
                habitation.LoadFromFile(value_1);
                habitation.LoadLifeFromFile(life);
            }
            else if (scenario != null)
            {
                scenario.LoadFromFile(value_1);
            }
        }
    }

    /// <summary>
    /// A room's cell, from its position as the room scripts compute it.
    /// </summary>
    private Vector2Int GetCell(GameObject room)
    {
        return new Vector2Int(Mathf.CeilToInt(Mathf.CeilToInt(room.transform.position.x) / Grid.Instance.GetGridScale()),
                              Mathf.CeilToInt(Mathf.CeilToInt(room.transform.position.z) / Grid.Instance.GetGridScale()));
    }
}

/*
 * Writes the grid's cell types, bonus values, extract modes, deposits and rooms as JSON to
 * MapFile.txt in the streaming assets folder, and reads that file back. The two default room
 * positions come from GetDefaultRoomsPos and are added to every save.
 */
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using System.IO;

public static class MapFile
{
    static Vector2Int PlayerRoomPos = Vector2Int.zero;
    static Vector2Int EnemiesRoomPos = Vector2Int.zero;

    public static void GetDefaultRoomsPos(Vector2Int _PlayerRoomPos, Vector2Int _EnemiesRoomPos)
    {
        PlayerRoomPos = _PlayerRoomPos;
        EnemiesRoomPos = _EnemiesRoomPos;
        
    }

    public static void SaveMap(Cell[,] _grid, List<RessourcesParameters> _ressources, List<MapRoomParameters> _rooms)
    {

        MapToJson mapJson = new MapToJson();
        // The list is given room for one entry per cell.
        List<MapFileParameters> mapData = new List<MapFileParameters>(_grid.GetLength(0) * _grid.GetLength(1));

        using (StreamWriter writer = new StreamWriter(Application.streamingAssetsPath + "/MapFile.txt"))
        {
            // Cells are written with the first index outer, so the file lists column by column.
            for (int i = 0; i < _grid.GetLength(0); i++)
            {
                for (int j = 0; j < _grid.GetLength(1); j++)
                {
                    mapData.Add(new MapFileParameters(new Vector2Int(i, j), _grid[i, j].cellType, _grid[i, j].bonusRessources, _grid[i,j].extractMode));
                }
            }
            mapJson.mapFile = mapData;
            mapJson.ressources = _ressources;

            List<MapRoomParameters> roomList = new List<MapRoomParameters>();
            roomList.Add(new MapRoomParameters(-1, PlayerRoomPos, 0));
            roomList.Add(new MapRoomParameters(-2, EnemiesRoomPos, 0));
            // AddRange changes the list the caller passed in, so that list also gains the two
            // default rooms with ids -1 and -2.
            _rooms.AddRange(roomList);
            mapJson.rooms = _rooms;


            writer.Write(JsonUtility.ToJson(mapJson));
        }
    }

    public static MapToJson LoadMap()
    {

        using (StreamReader reader = new StreamReader(Application.streamingAssetsPath + "/MapFile.txt"))
        {
            return JsonUtility.FromJson<MapToJson>(reader.ReadToEnd());
        }
    }

    public static List<MapRoomParameters> GetRoomsForJson(List<EventManager.RoomParam> listRooms)
    {
        List<MapRoomParameters> rooms = new List<MapRoomParameters>();
        for (int i = 0; i < listRooms.Count; i++)
        {

            // The inner CeilToInt yields an int, so the division by the scale is integer division:
            // 47.2 becomes 48, and 48 / 10 gives 4.
            int xGrid = Mathf.CeilToInt(Mathf.CeilToInt(listRooms[i].pos.x) / Grid.Instance.GetGridScale());
            int zGrid = Mathf.CeilToInt(Mathf.CeilToInt(listRooms[i].pos.z) / Grid.Instance.GetGridScale());

            Vector2Int posRoom = new Vector2Int(xGrid, zGrid );
            rooms.Add(new MapRoomParameters(listRooms[i].idRoom - 1, posRoom, listRooms[i].rIdRoom));
        }
        return rooms;
    }
}

/// <summary>
/// Serializable so JsonUtility can write its public fields.
/// </summary>
[System.Serializable]
public class MapFileParameters
{
    public Vector2Int pos;
    public CellType caseType;
    public float bonusRessource;
    public int extractMode;

    public MapFileParameters(Vector2Int _pos, CellType _caseType, float _bonusRessource, int _extractMode)
    {
        pos = _pos;
        caseType = _caseType;
        bonusRessource = _bonusRessource;
        extractMode = _extractMode;
    }
}

[System.Serializable]
public class MapRoomParameters
{
    public int idRoom;
    public Vector2Int posRoom;
    public int rIdRoom;
    public MapRoomParameters(int _idRoom, Vector2Int _posRoom, int _rIdRoom)
    {
        idRoom = _idRoom;
        posRoom = _posRoom;
        rIdRoom = _rIdRoom;
    }


}
/// <summary>
/// Root object of the JSON file, holding the cells, the deposits and the rooms.
/// </summary>
[System.Serializable]
public class MapToJson
{
    public List<MapFileParameters> mapFile;
    public List<RessourcesParameters> ressources;

    public List<MapRoomParameters> rooms;
}

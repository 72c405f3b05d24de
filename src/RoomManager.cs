using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cells of the rooms enemies go for: one per room built on the map (EventManager's list).
/// </summary>
public class RoomManager : MonoBehaviour
{
    #region Class members

    private List<Vector2Int> tabNextPos = new List<Vector2Int>();

    private static RoomManager instance;
    public static RoomManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Rebuilds the list from the rooms built so far; call it when a room is added or removed.
    /// </summary>
    public void EditRoom()
    {
        tabNextPos.Clear();
        foreach (EventManager.RoomParam room in EventManager.GetListOfRoomsInstantied())
        {
            // A room stands at its cell times the grid scale.
            tabNextPos.Add(new Vector2Int(Mathf.CeilToInt(Mathf.CeilToInt(room.pos.x) / Grid.Instance.GetGridScale()),
                                          Mathf.CeilToInt(Mathf.CeilToInt(room.pos.z) / Grid.Instance.GetGridScale())));
        }
    }

    /// <summary>
    /// The rooms still standing: a dead room is no target until it is repaired, and with none left
    /// the enemies go for the base.
    /// </summary>
    public List<Vector2Int> GetTabNextPos()
    {
        return tabNextPos.FindAll(pos => !Grid.Instance.GetIsdead(pos.x, pos.y));
    }
}

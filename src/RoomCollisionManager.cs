using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps who is inside a room: its RoomCollision triggers report units, enemies and workers that
/// enter and leave. An entry is never listed twice.
/// </summary>
public class RoomCollisionManager : MonoBehaviour
{
    #region Class members

    protected List<GameObject> enemies = new List<GameObject>();
    protected List<GameObject> entities = new List<GameObject>();
    protected List<GameObject> workers = new List<GameObject>();

    #endregion

    public void AddNewEnnemies(GameObject enemy)
    {
        if (!enemies.Contains(enemy)) enemies.Add(enemy);
    }

    public void AddNewEntity(GameObject entity)
    {
        if (!entities.Contains(entity)) entities.Add(entity);
    }

    public void AddNewWorker(GameObject worker)
    {
        if (!workers.Contains(worker)) workers.Add(worker);
    }

    public void RemoveEnemies(GameObject enemy)
    {
        enemies.Remove(enemy);
    }

    public void RemoveEntity(GameObject entity)
    {
        entities.Remove(entity);
    }

    public void RemoveWorker(GameObject worker)
    {
        workers.Remove(worker);
    }
}

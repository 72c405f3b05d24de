using UnityEngine;

/// <summary>
/// A room that carries the game's progress (the portal's wave): its cell, and its state as one int
/// for the save.
/// </summary>
public interface IScenariumable
{
    Vector2Int GetPos();
    int SaveFromFile();
    void LoadFromFile(int value);
}

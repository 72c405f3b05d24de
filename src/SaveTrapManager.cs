using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves and restores the traps: every trap tile (TrapGestion) registers here; the save holds the
/// trap built on each tile and its life, and loading builds them again on the same tiles.
/// </summary>
public class SaveTrapManager : MonoBehaviour
{
    #region Class members

    private List<GameObject> trapTiles = new List<GameObject>();

    /// <summary>
    /// The trap prefabs by trap type, from 1: EMP, flamethrower, minigun.
    /// </summary>
    [SerializeField] private GameObject[] traps;

    private static SaveTrapManager instance;
    public static SaveTrapManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    public void AddTrap(GameObject trap)
    {
        if (!trapTiles.Contains(trap)) trapTiles.Add(trap);
    }

    public void DeleteTrap(GameObject trap)
    {
        trapTiles.Remove(trap);
    }

    /// <summary>
    /// Only the tiles that hold a trap are saved.
    /// </summary>
    public void SaveFromFile()
    {
        int count = 0;
        foreach (GameObject tile in trapTiles)
        {
            TrapGestion trap = tile.GetComponent<TrapGestion>();
            if (trap == null || trap.PlacementPossible()) continue;

            SaveSystem.AddObjectToSaveable(tile.transform.position, "Trap" + count + "_Pos");
            // Saved from 1, as CreatedTrap takes it.
            SaveSystem.AddObjectToSaveable(trap.GetTrapType() + 1, "Trap" + count + "_Type");
            SaveSystem.AddObjectToSaveable(trap.GetStatTrapInstance("life"), "Trap" + count + "_Life");
            count++;
        }
        SaveSystem.AddObjectToSaveable(count, "TrapsNb");
    }

    /// <summary>
    /// Runs once the saved map is streamed in, so every saved trap tile is back in the list.
    /// </summary>
    public void LoadFromFile()
    {
        int trapsNb = SaveSystem.GetSaveable<int>("TrapsNb");
        for (int i = 0; i < trapsNb; i++)
        {
            Vector3 pos = SaveSystem.GetSaveable<Vector3>("Trap" + i + "_Pos");
            int type = SaveSystem.GetSaveable<int>("Trap" + i + "_Type");
            float life = SaveSystem.GetSaveable<float>("Trap" + i + "_Life");

            GameObject tile = trapTiles.Find(n => n != null && n.transform.position == pos);
            if (tile == null) continue;

            GameObject trap = Instantiate(traps[type - 1], tile.transform.position, tile.transform.rotation);
            TrapGestion trapGestion = tile.GetComponent<TrapGestion>();
            trapGestion.CreatedTrap(trap, type);
            trapGestion.SetLife(life);
        }
    }
}

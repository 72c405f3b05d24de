using UnityEngine;

/// <summary>
/// The places for the player's units: how many each kind holds, the places used (a worker or a
/// soldier takes 2, a healer 5, a mecha 10), those used or booked by production, and the capacity
/// that quarters add to.
/// </summary>
public class UnitStorage : MonoBehaviour
{
    private static UnitStorage instance;

    // Places given by quarters (a save restores it with EditStorageSize, so it starts at 0).
    private int size;

    private int unitStor;
    private int unitStorAndProd;
    private int soldierCount;
    private int healerCount;
    private int mechaCount;
    private int workerCount;

    #region Accesseurs

    public static UnitStorage Instance { get { return instance; } }
    public int UnitStor { get { return unitStor; } set { unitStor = value; } }
    public int UnitStorAndProd { get { return unitStorAndProd; } set { unitStorAndProd = value; } }
    public int SoldierCount { get { return soldierCount; } set { soldierCount = value; } }
    public int HealerCount { get { return healerCount; } set { healerCount = value; } }
    public int MechaCount { get { return mechaCount; } set { mechaCount = value; } }
    public int WorkerCount { get { return workerCount; } set { workerCount = value; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    public int GetSize()
    {
        return size;
    }

    /// <summary>
    /// Adds or removes that many places.
    /// </summary>
    public void EditStorageSize(bool add, int amount)
    {
        size += add ? amount : -amount;
    }

    /// <summary>
    /// The places used in a loaded save; nothing is in production then.
    /// </summary>
    public void SetUnitStorLoaded(int count)
    {
        unitStor = count;
        unitStorAndProd = count;
    }
}

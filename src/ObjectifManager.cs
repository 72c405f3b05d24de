using UnityEngine;

/// <summary>
/// The player's objective: the base (UnitManager.nexus once the map is in), whose max life the
/// Generator research raises.
/// </summary>
public class ObjectifManager : MonoBehaviour
{
    private static ObjectifManager instance;

    #region Accesseurs

    public static ObjectifManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Raises the base's max life by bonus percent of it.
    /// </summary>
    public void UpgradeLife(int bonus)
    {
        ((Structure)UnitManager.nexus).UpgradeMaxLife(bonus);
    }
}

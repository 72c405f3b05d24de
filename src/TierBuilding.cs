using System;
using UnityEngine;

/// <summary>
/// The build buttons that research unlocks, one per UpgradeType from UnlockConnector on (index =
/// type - UnlockConnector); a locked kind's button is hidden.
/// </summary>
public class TierBuilding : MonoBehaviour
{
    private static TierBuilding instance;

    [SerializeField] private GameObject[] buildButtons;

    private bool[] unlock;

    #region Accesseurs

    public static TierBuilding Instance { get { return instance; } }
    public bool[] Unlock { get { return unlock; } set { unlock = value; } }

    #endregion

    private void Awake()
    {
        instance = this;
        // Everything starts locked.
        unlock = new bool[Enum.GetValues(typeof(UpgradeType)).Length - (int)UpgradeType.UnlockConnector];
    }

    private void Start()
    {
        UpdateRoom();
    }

    public void UnlockRoom(int roomIndex, bool state)
    {
        unlock[roomIndex] = state;
        UpdateRoom();
    }

    /// <summary>
    /// Shows the buttons of the unlocked kinds and hides the others.
    /// </summary>
    public void UpdateRoom()
    {
        for (int i = 0; i < buildButtons.Length && i < unlock.Length; i++)
        {
            buildButtons[i].SetActive(unlock[i]);
        }
    }
}

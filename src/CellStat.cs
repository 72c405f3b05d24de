/*
 * Selectable cell base whose highlight objects switch together: Select activates every entry of
 * visualSelection, Deselect deactivates every entry, and GetId returns the SelectId set in the
 * inspector.
 */
using UnityEngine;

public class CellStat : MonoBehaviour, ISelectableRoom
{
    [SerializeField]
    private GameObject[] visualSelection;
    [SerializeField]
    private SelectId id;

    public void Deselect()
    {
        for (int i = 0; i < visualSelection.Length; i++)
        {
            visualSelection[i].SetActive(false);
        }
    }

    public void Select()
    {
        for (int i = 0; i < visualSelection.Length; i++)
        {

            visualSelection[i].SetActive(true);
        }
    }
     public SelectId GetId() { return id; }
}

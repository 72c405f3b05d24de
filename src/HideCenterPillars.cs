/*
 * Shows the pillars while any wall object is active and hides them once every wall is inactive,
 * registering itself with Wall_PillarsManager in Start and removing itself in OnDestroy.
 */
using UnityEngine;

public class HideCenterPillars : MonoBehaviour
{
    #region Class members

    [SerializeField] private GameObject[] wall;
    [SerializeField] private GameObject[] pillars;

    #endregion

    private void Start()
    {
        Wall_PillarsManager.Instance.AddPillarsAtList(this);
    }

    public void PillarsUpdate()
    {
        // Stays true when no wall is active or the wall array is empty, and then every pillar is
        // hidden.
        bool stateWall = true;

        for(int i = 0; i < wall.Length; i++)
        {
            if (wall[i].activeSelf)
                stateWall = false;
        }

        for (int i = 0; i < pillars.Length; i++)
        {
            if(!stateWall)
                pillars[i].SetActive(true);
            else
                pillars[i].SetActive(false);
        }

    }

    private void OnDestroy()
    {
        Wall_PillarsManager.Instance.DeletePillarsAtList(this);
    }
}

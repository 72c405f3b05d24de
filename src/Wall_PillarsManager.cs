using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps every room door (LinkRoomManager), corridor end (CorridorLink) and pillar group
/// (HideCenterPillars) of the map, and opens or closes them from the grid's links. It stays
/// disabled while the map streams in; once Build lets wall refreshes run, a door or corridor that
/// joins or leaves refreshes them all on the next frame.
/// </summary>
public class Wall_PillarsManager : MonoBehaviour
{
    #region Class members

    private List<LinkRoomManager> walls = new List<LinkRoomManager>();
    private List<CorridorLink> corridors = new List<CorridorLink>();
    private List<HideCenterPillars> pillars = new List<HideCenterPillars>();

    /// <summary>
    /// Set when the lists change, so the next Update refreshes them.
    /// </summary>
    private bool hasChanged;

    private static Wall_PillarsManager instance;
    public static Wall_PillarsManager Instance { get { return instance; } }

    #endregion

    private void Awake()
    {
        instance = this;
        // Build.ActiveWallAndPillarsEdit enables it once the map is in.
        enabled = false;
    }

    private void Update()
    {
        if (hasChanged)
        {
            EditWall_Pillars();
        }
    }

    /// <summary>
    /// Walls first, then the pillars, which show only while a wall beside them does.
    /// </summary>
    public void EditWall_Pillars()
    {
        hasChanged = false;
        for (int i = 0; i < walls.Count; i++)
            walls[i].WallUpdate();
        for (int i = 0; i < corridors.Count; i++)
            corridors[i].WallAndPillarsUpdate();
        for (int i = 0; i < pillars.Count; i++)
            pillars[i].PillarsUpdate();
    }

    #region Lists

    public void AddWallAtList(LinkRoomManager wall)
    {
        if (!walls.Contains(wall)) walls.Add(wall);
        hasChanged = true;
    }

    public void DeleteWallAtList(LinkRoomManager wall)
    {
        walls.Remove(wall);
        hasChanged = true;
    }

    public void AddCorridorAtList(CorridorLink corridor)
    {
        if (!corridors.Contains(corridor)) corridors.Add(corridor);
        hasChanged = true;
    }

    public void DeleteCorridorAtList(CorridorLink corridor)
    {
        corridors.Remove(corridor);
        hasChanged = true;
    }

    public void AddPillarsAtList(HideCenterPillars pillar)
    {
        if (!pillars.Contains(pillar)) pillars.Add(pillar);
        hasChanged = true;
    }

    public void DeletePillarsAtList(HideCenterPillars pillar)
    {
        pillars.Remove(pillar);
        hasChanged = true;
    }

    #endregion
}

/// <summary>
/// Lists cell kinds used during generation: terrain, ores, path, start, portal, rooms.
/// </summary>
public enum CellTypeGeneration
{
    Stone,
    Wood, 
    Iron, 
    Gold, 
    Diamond, 
    Path, 
    Start, 
    Portal, 
    TrapRoom,
    UnRefPortal,
    UnRefStart,
    UnRef
}

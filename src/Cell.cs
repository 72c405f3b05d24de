/*
 * Holds one grid cell's state: its type, path, power and connection flags, rotation, noise and
 * resource values, extract mode, death flag, link target and blueprint marker.
 */
using UnityEngine;

public struct Cell
{
    public CellType cellType;
    public bool path;
    public bool electrified;
    public bool roomAdded;
    /// <summary>
    /// Range bounds only the Inspector slider; code may still assign any int.
    /// </summary>
    [Range(1, 4)] public int rotationState;
    public float noiseValue;
    public float bonusRessources;
	public int extractMode;
    public bool connect;
    public bool isConnect;
    public bool canVerifyElectricityState;
    public bool IsDead;

    //Link
    public bool link;
	public Vector2Int roomPosPath;

    //Bluescreen
    public bool bluePrinted;
}

/*
 * Plain data for one resource spot: its grid position, its amount and its CellType, filled by the
 * constructor or by Unity serialization.
 */
using UnityEngine;

// Pour pouvoir voir la classe dans l'inspector
[System.Serializable]
public class RessourcesParameters
{
    public Vector2Int pos;
    public int nbRessources;
    public CellType ressourceType;

    public RessourcesParameters(Vector2Int _pos, int _nbRessources, CellType _ressourceType) {
        pos = _pos;
        nbRessources = _nbRessources;
        ressourceType = _ressourceType;
    }
}

/// <summary>
/// Lists the four playable factions, with NONE for no faction.
/// </summary>
public enum Factions
{
    HERA,
    MARS,
    ORION,
    CERES,
    NONE
}

/// <summary>
/// Lists UI build choices: path, room kinds and trap kinds, plus an error entry.
/// </summary>
public enum ObjectUISelected
{
    ErrorObject,
    Path,
    GatherR,
    BarrackR,
    UpgradeUnitR,
    UpgradeTrapR,
    TrapR,
    EMP,
    FlameThrower,
    Minigun
}

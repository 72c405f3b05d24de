/// <summary>
/// Declares shared enums for UI object categories, unit kinds, building kinds and upgrade kinds;
/// only TypeUIGame carries the Serializable attribute.
/// </summary>
[System.Serializable]
public enum TypeUIGame
{
    ErrorObject,
    Rooms,
    Traps,
}
public enum UnitType
{
    Worker,
    Soldier,
    Healer,
    Mecha
}

public enum TypeBuild
{
    Path,
    Connector,
    Gather,
    Barrack,
    MedicCenter,
    MechaFactory,
    Upgrade,
    Habitation,
    WorkShop
}

public enum UpgradeType
{
    /// <summary>
    /// Members number implicitly from 0 in order, so inserting one shifts every later value.
    /// </summary>
    Health, Attack, AttackRange, AttackSpeed,
    Scrap, Crystalline,
    NbrConnector, NbrGather, NbrBarrackSoldier, NbrBarrackHealer, NbrBarrackMecha, NbrLabo_PAS_UTILISER, NbrQuarters, NbrWorkshop,    
    Generator,
    UnlockConnector, UnlockWorkshop, UnlockHealer, UnlockMecha, UnlockQuarters, UnlockEMP, UnlockFlamethrower, UnlockMinigu
}

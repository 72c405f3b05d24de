/// <summary>
/// Lists selectable things: corridor, connector, room kinds, trap kinds and Block.
/// </summary>
public enum SelectId
{
    Corridor,
    Connector,
    GatherRoom,
    BarrackRoom,
    MedicCenter,
    MechaFactory,
    UpgradeRoom,
    HabitationRoom,
    WorkShop,
    EnterRoom,
    OfficeRoom,
    EMPTrap,
    FlamethrowerTrap,
    MinigunTrap,
    Block,
}

/// <summary>
/// Lists cell kinds: terrain, ores and ore neighbours, paths, bases, spawns, room kinds and
/// markers.
/// </summary>
public enum CellType { Stone, Scrap, Crystaline, AdjScrap, AdjCrystaline, Limit, Path, PlayerBase, EnemiesSpawn, ConnectorRoom, GatherRoom, BarrackRoom, MedicCenter, MechaFactory, UpgradeRoom, HabitationRoom, WorkShop, UnRefPortal, UnRefStart, UnRef, NoPath }

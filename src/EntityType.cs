/// <summary>
/// Lists unit kinds (worker, soldier, healer, mecha), plus None for none.
/// </summary>
public enum EntityType
{
    Worker,
    Soldier, 
    Healer,
    Mecha, 
    None
}

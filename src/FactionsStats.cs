/// <summary>
/// Groups a faction's float modifiers for damage, training speed and cost, health, gathering,
/// construction cost, population, research, unit speed and repairs.
/// </summary>
public struct FactionsStats
{
    public float Damage;
    public float FormationSpeed;
    public float SoldierFormationCost;
    public float UnitHPBuff;
    public float HealerFormationSpeed;
    public float HealerFormationCost;
    public float RoomHPBuff;
    public float GatheringBonus;
    public float ConstructionReductionCost;
    public float PopBonus;
    public float ResearchSpeed;
    public float UnitSpeed;
    public float ReparationSpeed;
}

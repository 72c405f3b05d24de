/*
 * Keeps an upgrade vector for each entity type in a dictionary, which SetEntityUpgrade adds to and
 * GetEntityUpgrade reads. SaveUpgrade and LoadUpgrade move one type's vector to and from
 * SaveSystem as two Vector2 values. ResetAll sets every listed type back to one. GetEntityUpgrade,
 * SetEntityUpgrade and SaveUpgrade throw KeyNotFoundException for All, which has no entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static store of per-unit stat upgrades, one Vector4 per entity type (x health, y damage, z
/// attack range, w attack speed).
/// </summary>
public static class UpgradeHistory
{
    public enum EntityType
    {
        Soldier,
        Mecha,
        Healer,
        Emp,
        FlameThrower,
        Minigun,
        All,
    }

    // Vecteur 4 now represents Max Health, Damage, Attack Range, and Attack Speed
    private static Vector4 soldierUpgrade = new Vector4(0, 0, 0, 0);
    private static Vector4 mechaUpgrade = new Vector4(0, 0, 0, 0);
    private static Vector4 healerUpgrade = new Vector4(0, 0, 0, 0);
    private static Vector4 empUpgrade = new Vector4(0, 0, 0, 0);
    private static Vector4 flameThrowerUpgrade = new Vector4(0, 0, 0, 0);
    private static Vector4 minigunUpgrade = new Vector4(0, 0, 0, 0);
    /// <summary>
    /// Entries start at zero; readonly fixes the dictionary reference, not its contents.
    /// </summary>
    private static readonly Dictionary<EntityType, Vector4> entityUpgrade = new Dictionary<EntityType, Vector4>()
    {
        {EntityType.Soldier, soldierUpgrade},
        {EntityType.Mecha, mechaUpgrade},
        {EntityType.Healer, healerUpgrade},
        {EntityType.Emp, empUpgrade},
        {EntityType.FlameThrower, flameThrowerUpgrade},
        {EntityType.Minigun, minigunUpgrade},
    };

    public static void SaveUpgrade(EntityType _entityType)
    {
        Vector4 upgrade = GetEntityUpgrade(_entityType);
        Vector2 healthAndDamage = new Vector2(upgrade.x, upgrade.y);
        Vector2 rangeAndAttackSpeed = new Vector2(upgrade.z, upgrade.w);

        // Keys are the type name plus a suffix: Soldier stores health and damage under
        // "Soldier.x", and range and attack speed under "Soldier.y".
        SaveSystem.AddObjectToSaveable(healthAndDamage, _entityType.ToString() + ".x");
        SaveSystem.AddObjectToSaveable(rangeAndAttackSpeed, _entityType.ToString() + ".y");
    }

    public static void LoadUpgrade(EntityType _entityType)
    {
        Vector2 healthAndDamage = SaveSystem.GetSaveable<Vector2>(_entityType.ToString() + ".x");
        Vector2 rangeAndAttackSpeed = SaveSystem.GetSaveable<Vector2>(_entityType.ToString() + ".y");
        // Reverses SaveUpgrade's split: (health, damage) and (range, speed) become x, y, z and w.
        Vector4 upgrade = new Vector4(healthAndDamage.x, healthAndDamage.y, rangeAndAttackSpeed.x, rangeAndAttackSpeed.y);

        // The saved upgrade replaces this type's own, and leaves the other types as they are.
        entityUpgrade[_entityType] = upgrade;
    }

    public static Vector4 GetEntityUpgrade(EntityType _entityType)
    {
        return entityUpgrade[_entityType];
    }

    public static void SetEntityUpgrade(EntityType _entityType, Vector4 _stats)
    {
        // Adds to the stored vector instead of replacing it: (0,0,0,0) plus (10,2,0,0) gives
        // (10,2,0,0), and a second call gives (20,4,0,0).
        entityUpgrade[_entityType] += _stats;
    }

    public static void ResetAll()
    {
        // Sets each component to 1 for every type except All.
        entityUpgrade[EntityType.Soldier] = Vector4.one;
        entityUpgrade[EntityType.Healer] = Vector4.one;
        entityUpgrade[EntityType.Mecha] = Vector4.one;
        entityUpgrade[EntityType.Emp] = Vector4.one;
        entityUpgrade[EntityType.FlameThrower] = Vector4.one;
        entityUpgrade[EntityType.Minigun] = Vector4.one;
    }
}

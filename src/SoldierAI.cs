/*
 * Sets up a soldier unit: it picks its side's projectile pool before the base Start, scales its
 * stats by the player's soldier upgrades, and on its first death releases its slot in the allied
 * unit storage.
 */
using UnityEngine;

public class SoldierAI : UnitAI
{
    protected override void Start()
    {
        projectilePool = CurrentSide == Side.Ally
            ? GameObject.FindGameObjectWithTag("ProjectilePool").transform.GetChild(0).gameObject
            : GameObject.FindGameObjectWithTag("ProjectilePool").transform.GetChild(1).gameObject;
        base.Start();
    }
	
    
    ///<summary>
    /// Take into the account the upgrade of the player to update the stat of this unit
    /// </summary> 
    protected override void UpgradeStatsWhenSpawning()
    {
        var _upgrade = UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.Soldier);
        
        // Non-positive upgrade components leave the stat unchanged. x scales both max and current
        // health, so the health ratio stays the same.
        if (_upgrade.x > 0)
        {
            HealthMax *= _upgrade.x;
        }

        if (_upgrade.x > 0)
        {
            Health *= _upgrade.x;
        }

        if (_upgrade.y > 0)
        {
            Atk *= _upgrade.y;
        }

        if (_upgrade.z > 0)
        {
            AtkRange *= _upgrade.z;
        }

        if (_upgrade.w > 0)
        {
            AtkSpd *= _upgrade.w;
        }
    }

    protected override void Death()
    {
        if(!IsDead)
        {
            IsDead = true;
            // Only allied soldiers count against storage. Each one frees 2 units in both storage
            // totals, once, because of the IsDead guard.
            if (CurrentSide == Side.Ally)
            {
                UnitStorage.Instance.SoldierCount--;

                UnitStorage.Instance.UnitStor -= 2;
                UnitStorage.Instance.UnitStorAndProd -= 2;
            }
            base.Death();
        }
    }
}

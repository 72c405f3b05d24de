using UnityEngine;

public class MinigunAI : TrapAI
{
    protected override void Start()
    {
        // Child 6 of the ProjectilePool object holds the minigun projectiles. Reordering those
        // children breaks this index.
        projectilePool = GameObject.FindGameObjectWithTag("ProjectilePool").transform.GetChild(6).gameObject;
        base.Start();
    }
    
    
    ///<summary>
    /// Take into the account the upgrade of the player to update the stat of this trap
    /// </summary> 
    protected override void UpgradeStatsWhenSpawning()
    {
        var _upgrade = UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.Minigun);
        
        // Only positive multipliers apply. Health follows HealthMax so the trap still spawns at
        // full life.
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
}

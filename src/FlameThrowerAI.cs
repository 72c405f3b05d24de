using UnityEngine;

public class FlameThrowerAI : TrapAI
{
    protected override void Start()
    {
        // The pool child index selects this trap's projectile type, so it depends on the order of
        // children under the ProjectilePool object.
        projectilePool = GameObject.FindGameObjectWithTag("ProjectilePool").transform.GetChild(7).gameObject;
        base.Start();
    }

    ///<summary>
    /// Take into the account the upgrade of the player to update the stat of this trap
    /// </summary> 
    protected override void UpgradeStatsWhenSpawning()
    {
        var _upgrade = UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.FlameThrower);
        
        // A zero or negative component leaves the stat unchanged. Health is scaled with HealthMax
        // so a new trap still spawns at full health.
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

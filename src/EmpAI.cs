/*
 * Runs a one-shot EMP mine that polls for nearby enemies, detonates once, then removes itself.
 * Start begins a self-rescheduling check through Invoke every RaycastInterval seconds. While
 * HasElectricity is false, the check only reschedules itself. The first enemy that is close
 * enough, with no wall between, starts the explosion animation and schedules Explosion after
 * ExplosionDelay; polling then stops. Explosion hurts and stuns every enemy in the blast radius,
 * plays its sound, hides the mine mesh and destroys the object two seconds later. Player upgrades
 * scale Damage and ExplosionDist when it spawns.
 */
using Interfaces;
using UnityEngine;

public class EmpAI : MonoBehaviour, IStats
{
    [Header("Stats")]
    [SerializeField][Range(0, 100)] protected float Damage;
    [SerializeField] private float StunDuration;
    [SerializeField] private float ExplosionDist;
    [SerializeField] private float TriggerDist;
    [SerializeField] private float ExplosionDelay;

    [Header("AI")] 
    [SerializeField] private float RaycastInterval;

    [Header("Others")] 
    [SerializeField] private LayerMask WallLayerMask;
    [SerializeField] private AtkType TypeAtk;
    [SerializeField] private GameObject ExplosionMesh;
    [SerializeField] private GameObject ExplosionFx;
    
    [HideInInspector] public bool HasElectricity = true;

    private static readonly int ExplosionAnim = Animator.StringToHash("Explosion");
    private Animator animator;

    /// <summary>
    /// The first check runs before the upgrades are applied. This is harmless because Damage and
    /// ExplosionDist are read only in Explosion, which always runs later through Invoke.
    /// </summary>
    private void Start()
    {
        animator = GetComponentInChildren<Animator>();
        CheckEnemyInRange();
        UpgradeStatsWhenSpawning();
    }


    /// <summary>
    /// Check if an enemy is in range to trigger the explosion
    /// </summary>
    private void CheckEnemyInRange()
    {
        // Without power, nothing is tested, but the next check is still scheduled, so the mine
        // wakes up again once HasElectricity turns true.
        if (!HasElectricity)
        {
            Invoke(nameof(CheckEnemyInRange), RaycastInterval);
            return;
        }
        foreach (Transform _unit in UnitSelection.Instance.UnitEnemyList)
        {
            // The target's radius widens the trigger zone, so large units set it off sooner. With
            // TriggerDist 5 and a radius of 1, the centres must be less than 6 apart. The Linecast
            // against WallLayerMask keeps the mine from triggering through walls.
            if (Vector3.Distance(transform.position, _unit.transform.position) <
                (TriggerDist + _unit.GetComponent<ISize>().GetEntityRadius())  && 
                !Physics.Linecast(transform.position, _unit.transform.position, out var _, WallLayerMask))
            {
                animator.SetBool(ExplosionAnim, true);
                // Returning here skips the reschedule below, so the mine can only arm once.
                Invoke(nameof(Explosion),ExplosionDelay);
                return;
            }
        }

        Invoke(nameof(CheckEnemyInRange), RaycastInterval);
    }

    private void Explosion()
    {
        ExplosionFx.SetActive(true);
        // A copy of the list: a unit the blast kills leaves it.
        foreach (Transform _unit in UnitSelection.Instance.UnitEnemyList.ToArray())
        {
            // The blast uses ExplosionDist, not TriggerDist, plus each unit's radius. The null
            // check skips entries that are already destroyed.
            if (_unit != null && Vector3.Distance(transform.position, _unit.transform.position) <
                (ExplosionDist + _unit.GetComponent<ISize>().GetEntityRadius()))
            {
                // A null attacker is passed, and true turns on the stun for StunDuration.
                _unit.GetComponent<IDamageable>().Hurt(Damage, null, true, StunDuration);
            }
        }
        SoundsManager.Play(SoundsName.EMPExplosion_Battle, gameObject);
        SoundsManager.SetDistanceEffect(SoundsName.EMPExplosion_Battle, gameObject);
        SoundsManager.ClearInstances(SoundsName.EMPExplosion_Battle, gameObject);
        ExplosionMesh.SetActive(false);
        // The explosion effect stays visible for two seconds before the whole object is destroyed.
        Invoke(nameof(DestroyEmp), 2f);
    }

    private void DestroyEmp()
    {
        Destroy(gameObject);
    }
    
    
    ///<summary>
    /// Take into the account the upgrade of the player to update the emp stat 
    /// </summary> 
    private void UpgradeStatsWhenSpawning()
    {
        var _upgrade = UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.Emp);
 
        // A factor of 0 means no upgrade, so the stat keeps its serialized value instead of being
        // zeroed.
        if (_upgrade.y != 0)
        {
            Damage *= _upgrade.y;
        }

        if (_upgrade.z != 0)
        {
            ExplosionDist *= _upgrade.z;
        }
       
    }

    /// <summary>
    /// Only the attack and range factors are used; _health and _atkSpeed have no effect on the
    /// mine.
    /// </summary>
    public void UpgradeStats(float _health, float _atk, float _atkRange, float _atkSpeed)
    {
        Damage *= _atk;
        ExplosionDist *= _atkRange;
      
    }

    public float GetTrapStat(string _statId)
    {
        switch (_statId)
        {
            // The mine reports a fixed max life of 1. Any unknown id falls through to 0.
            case "lifeMax":
                return 1f;
            case "damage":
                return Damage;
            case "range":
                return ExplosionDist;
            case "atkType":
                return (int)TypeAtk;
        }
        return 0;
    }

    public float GetEvolutiveValue(string _statId)
    {
        switch (_statId)
        {
            // The cooldown shown for the mine is its detonation delay, and the current cooldown is
            // always 0.
            case "cooldownMax":
                return ExplosionDelay;
            case "cooldown":
                return 0;
            case "life":
                return 1;

        }
        return 0;
    }
}

/*
 * Drives a healer unit whose "targets" are wounded units of its own side, chosen instead of
 * enemies. When idle, it scans its side's list for the nearest living unit below full health and
 * switches to attack, which heals through the base attack flow. An enemy-side healer with no
 * patient follows the first non-healer enemy unit. Taking damage while idle freezes it for three
 * seconds. An ally healer's death is recorded once in the unit storage counts.
 */
using UnityEngine;

public class HealerAI : UnitAI
{
    private bool hasTarget;
    private Vector3 followTarget = Vector3.zero;

    protected override void Start()
    {
        // Allied and enemy healers take their projectiles from different children of the shared
        // pool.
        projectilePool = CurrentSide == Side.Ally
            ? GameObject.FindGameObjectWithTag("ProjectilePool").transform.GetChild(2).gameObject
            : GameObject.FindGameObjectWithTag("ProjectilePool").transform.GetChild(3).gameObject;
        base.Start();
    }

    ///<summary>
    /// Take into the account the upgrade of the player to update the stat of this unit
    /// </summary> 
    protected override void UpgradeStatsWhenSpawning()
    {
        var _upgrade = UpgradeHistory.GetEntityUpgrade(UpgradeHistory.EntityType.Healer);
        
        // Each component of the upgrade vector is a multiplier: x scales both max and current
        // health, y attack, z range and w attack speed. Non-positive components are ignored.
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

    protected override void LookingForTargets()
    {
        // Targets are searched only while idle, so a healer that is already attacking keeps its
        // patient. The reach-attempt counter is reset for each new search.
        if (CurrentState == State.Idle) // if we aren't attacking
        {
            attemptsToReachTarget = 0;
            CheckClosestTarget(CurrentSide == Side.Ally ? UnitSelection.Instance.UnitAllyList : UnitSelection.Instance.UnitEnemyList);
        }
    }
    
    protected override void CheckClosestTarget(System.Collections.Generic.List<Transform> _enemies)
    {
        float closestTargetDist = Mathf.Infinity;
        foreach (Transform t in _enemies)
        {
            // Entries whose name equals this healer's own name are skipped, which keeps it from
            // choosing itself.
            if (t == null || name == t.name) continue;
            float chosenDistance = closestTargetDist;
            if (CheckInRange(t.transform.position, ref closestTargetDist, t.GetComponent<ISize>().GetEntityRadius(), true))
            {
                UnitAI unitAI = t.GetComponent<UnitAI>();
                // Only a living, wounded unit becomes the target. Otherwise closestTargetDist goes
                // back to the chosen target's, so only a nearer wounded unit can replace it.
                if (unitAI != null && unitAI.Health > 0 && unitAI.Health < unitAI.HealthMax)
                {
                    target = unitAI.GetComponent<Interfaces.IDamageable>();
                }
                else
                {
                    closestTargetDist = chosenDistance;
                }
            }
        }

        CheckIfHasTarget(false);
    }
    
    protected override void CheckIfHasTarget(bool _notifyAllies = true)
    {
        // A patient was found. It switches to attack unless it is stunned, and it still returns,
        // so it never falls back to following.
        if (CheckTarget())
        {
            if (CurrentState != State.Stun)
            {
                SwitchToAttack(false);
            }
            return;
        }
        
        if (CurrentSide == Side.Enemy)
        {
            // The loop picks the position of the first enemy-list unit that has no HealerAI, so
            // healers never follow each other.
            for (var index = 0; index <= UnitSelection.Instance.UnitEnemyList.Count - 1; index++)
            {
                var _unit = UnitSelection.Instance.UnitEnemyList[index];
                if (_unit.GetComponent<HealerAI>())
                {
                    continue;
                }
                
                followTarget = UnitSelection.Instance.UnitEnemyList[index].position;
                break;
            }

            // followTarget is a field and is never cleared, so the last found position is still
            // used when no non-healer remains. Vector3.zero means none was ever found. Beyond 20
            // units the healer moves toward it; within 20 units it stops.
            if (followTarget != Vector3.zero)
            {
                if(Vector3.Distance(transform.position, followTarget) > 20f)
                {
                    flockAgent.SetDestination(followTarget, false);
                }
                else 
                {
                    flockAgent.StopMove(false, false);
                }
            }
        }
        
        StateMachine = State.Idle;
    }
    
    protected override void CheckIfHasRoom()
    {
        //No need to check if has any room to attack 
        StateMachine = State.Idle;
    }

    protected override bool CanUnitAttack()
    {
        if (!base.CanUnitAttack())
        {
            return false;
        }

        var _unit = ((MonoBehaviour)target).GetComponent<UnitAI>();
        // To avoid multiple healers heal a unit at a time
        if (_unit)
        {
            // A patient that is back at full health, or that has no max health, is released before
            // the heal lands. The healer goes idle to look for another patient, unless it has
            // died.
            if (_unit.Health >= _unit.HealthMax || _unit.HealthMax <= 0)
            {
                UnsubscribeTarget();
                if (CurrentState != State.Dead)
                {
                    StateMachine = State.Idle;
                }
                return false;
            }
        }
        return true;
    }
    
    public override void Hurt(float _damage, Interfaces.IDamageable _attacker, bool _stun, float _stunDuration)
    {
        // Only an idle healer is frozen. It stops, leaves every state, and ResumeHealer puts it
        // back to Idle after 3 seconds. A healer that is already healing keeps going.
        if (CurrentState == State.Idle)
        {
            flockAgent.StopMove(false, false);
            StateMachine = State.None;
            Invoke(nameof(ResumeHealer), 3f);
        }

        // The attacker is not passed on to the base Hurt; null is sent instead.
        base.Hurt(_damage, null, _stun, _stunDuration);
    }

    private void ResumeHealer()
    {
        if (CurrentState != State.Dead)
        {
            StateMachine = State.Idle;
        }
     
    }

    protected override void Death()
    {
        // The IsDead guard makes the counts below drop only once, even if Death is called again.
        if(!IsDead)
        {
            IsDead = true;
            if(CurrentSide == Side.Ally)
            {
                // An allied healer frees 5 storage units in both totals, along with its own count.
                UnitStorage.Instance.HealerCount--;

                UnitStorage.Instance.UnitStor -= 5;
                UnitStorage.Instance.UnitStorAndProd -= 5;
            }
            base.Death();
        }
    }
}

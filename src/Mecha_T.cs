/*
 * Runs an enemy mecha as a per-frame state machine. It walks toward successive destinations,
 * raising objectif before each SearchDestination call. When a target is present, it stops to aim
 * its cannon at the first one and fires through the Fire component once the cooldown has filled.
 * When its life reaches zero, it asks each defense in isTargets to drop it, then destroys itself
 * after deadTime.
 */
using UnityEngine;
using UnityEngine.AI;

public class Mecha_T : EnemiesEntity
{
    [SerializeField] private GameObject canon;
    Fire fire;
    void Start()
    {
        state = EnemyState.Idle;
        objectif = 0;
        agent = GetComponent<NavMeshAgent>();
        SearchDestination();
        stats = new Stats(10, 10, 1);
        // The agent speed is cached so Idle can restore it after Target sets agent.speed to 0.
        speed = agent.speed;
        fire = canon.GetComponent<Fire>();
        // In the Dead state this counts down by frame time, so Destroy runs 0.5 seconds after
        // death.
        deadTime = 0.5f;
    }

    void Update()
    {
        // cooldown grows by frame time until it reaches cooldownMax; Target only moves to Attack
        // once it has.
        if (stats.cooldown < stats.cooldownMax)
            stats.cooldown += Time.deltaTime;

        #region FSM
        switch (state)
        {
            #region Idle
            // Idle lasts a single frame: it restores speed, advances objectif, picks a new
            // destination and goes to Walk, or to Target if the list is not empty.
            case EnemyState.Idle:
                agent.speed = speed;
                objectif++;
                SearchDestination();
                state = EnemyState.Walk;
                if (targets.Count > 0)
                {
                    state = EnemyState.Target;
                }
                break;
            #endregion
            #region Walk
            case EnemyState.Walk:
                // Within 5 units of the destination it returns to Idle to pick the next one, but a
                // target seen in the same frame overrides this.
                if (Vector3.Distance(transform.position, agent.destination) < 5)
                {
                    state = EnemyState.Idle;
                }
                if (targets.Count > 0)
                {
                    state = EnemyState.Target;
                }
                break;
            #endregion
            #region Target
            case EnemyState.Target:
                // Only targets[0] is aimed at, and the agent stays halted at speed 0 until Idle
                // restores it.
                if(targets.Count > 0)
                {
                    Vector3 pos = targets[0].transform.position;
                    agent.speed = 0;
                    TargetEnemies(pos);
                    if (stats.cooldown >= stats.cooldownMax)
                        state = EnemyState.Attack;
                }
                else
                {
                    state = EnemyState.Idle;
                }
                break;
            #endregion
            #region Attack
            case EnemyState.Attack:
                // One shot uses the stats damage, and the cooldown reset means the next shot waits
                // a full cooldownMax in Target.
                fire.Shot(0, 1, 40, 1, stats.damage);
                stats.cooldown = 0;
                state = EnemyState.Target;
                break;
            #endregion
            #region Dead
            // deadTime decreases by frame time each Dead frame; the GameObject is destroyed on the
            // first frame it is at or below 0.
            case EnemyState.Dead:
                if (deadTime <= 0)
                    Destroy(gameObject);
                else
                    deadTime -= Time.deltaTime;
                break;
                #endregion
        }
        #endregion
        #region Dead
        // This check runs after the switch, so the Dead countdown starts next frame; the state
        // guard limits the cleanup to one pass.
        if(stats.life <= 0 && state != EnemyState.Dead)
        {
            state = EnemyState.Dead;
            for(int nb = 0; nb < isTargets.Count; nb++)
            {
                // Entries that are null or already destroyed are skipped.
                if (isTargets[nb] != null)
                {
                    isTargets[nb].GetComponent<Defense>().DeleteTarget(gameObject);
                    isTargets[nb].GetComponent<Defense>().DeleteIsTarget(gameObject);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Turns the cannon toward the target by adding a tenth of the offset to its forward vector
    /// each call, giving gradual aim.
    /// </summary>
    void TargetEnemies(Vector3 _pos)
    {
        Vector3 distance;
        // The vertical offset is kept only when the target is above the cannon. With the cannon at
        // (0,2,0) and the target at (10,0,0), the offset is (10,0,0), so the cannon stays level.
        if(_pos.y > canon.transform.position.y)
        {
            distance = new Vector3(_pos.x - canon.transform.position.x, _pos.y - canon.transform.position.y, _pos.z - canon.transform.position.z);
        }
        else
        {
            distance = new Vector3(_pos.x - canon.transform.position.x, 0, _pos.z - canon.transform.position.z);
        }
        canon.transform.forward += distance * 0.1f;
    }
}

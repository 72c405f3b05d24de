/*
 * Drives a flocking unit's movement, targeting and attacks on top of EntityAI, with a FlockAgent
 * doing all the steering. Each frame, Update detects arrival, toggles the idle animation and
 * lowers avoidance importance while the unit moves. On arrival, a repeating coroutine stops nearby
 * allies heading for the same point. Targeting goes through CheckIfHasTarget: allies fall back to
 * Idle, while enemies look for the nearest live room or, when none is listed, the nexus.
 * AttackEntity either strikes when in reach or chases and waits, and CheckUnitIsBlocked narrows
 * detection for 30 seconds after repeated failed approaches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UnitAI : EntityAI, Interfaces.IMovable 
{
    #region Variables		
    
    /* ---------------------------------------------------------------------------- */

    [Header("AI")]
    [SerializeField]
    private float StationaryTolerance = 0.005f;
    [SerializeField]
    protected float UpdateTargetPosition;

    /// <summary>
    /// Compares squared speed with the squared tolerance, which avoids a square root; with the
    /// default 0.005 the unit counts as stationary below a squared speed of 0.000025.
    /// </summary>
    private bool IsStationary => flockAgent.Velocity.sqrMagnitude < StationaryTolerance * StationaryTolerance;

    /* ---------------------------------------------------------------------------- */

    protected FlockAgent flockAgent;
    /// <summary>
    /// Detection range read in Start and restored by ResetRangeDetection after CheckUnitIsBlocked
    /// has narrowed it.
    /// </summary>
    private float defaultDetectionRange;
    /// <summary>
    /// Length of a full weapon cycle, reported as "cooldownMax" next to the live "cooldown" sum in
    /// GetEvolutiveValue.
    /// </summary>
    private float cooldownMax;
    /// <summary>
    /// Stays true while detection is narrowed, so CheckUnitIsBlocked stops counting attempts until
    /// the 30 second reset.
    /// </summary>
    private bool isBlocked;

    private int roomIndex;
    /// <summary>
    /// Avoidance priority the agent starts with, given back whenever the unit stands still.
    /// </summary>
    private int agentPriority;

    #endregion

    protected override void Awake()
    {
        // Fetched in Awake because Start already reads the agent's avoidance priority.
        flockAgent = GetComponent<FlockAgent>();
        base.Awake();
    }

    protected override void Start()
    {
        // Stored before anything can narrow DetectionRange, so the later reset returns to the
        // inspector value.
        defaultDetectionRange = DetectionRange;

        cooldownMax = WeaponDelay + WeaponReload;

        agentPriority = flockAgent.agent.avoidancePriority;
        base.Start();
    }

    protected override void Update()
    {
        CheckUnitFinishedMoving();

        SetAnimationBoolValue(IdleAnim, IsStationary);
        // NavMeshAgent treats lower numbers as more important, so a moving unit drops to 99, the
        // least important, and steers around stopped units, which keep their own priority.
        flockAgent.agent.avoidancePriority = IsStationary ? agentPriority : 99;
        base.Update();
    }

    public override float GetEntityRadius()
    {
        return flockAgent.agent.radius;
    }

    public void StopUnit()
    {
        // State.None marks a paused unit, and ResumeUnit acts on this state alone.
        StateMachine = State.None;
        flockAgent.StopMove(false, false);
    }

    public void ResumeUnit()
    {
        // Units in any other state, such as Dead or Attack, are left as they are.
        if (CurrentState == State.None)
        {
            StateMachine = State.Idle;
        }
    }

    #region Internal

    private void CheckUnitFinishedMoving()
    {
        // The agent's destination reads as zero once it has arrived, which is how arrival is
        // detected here.
        if (CurrentState == State.Move && flockAgent.Destination == Vector3.zero)
        {
            StateMachine = State.Idle;
            flockAgent.StopMove(false, false);
            // Started once per arrival, since the state has just left Move.
            StartCoroutine(NotifyWhenReachDestination());
        }
    }

    /// <summary>
    /// <para>When unit has reached their destination, it notifies all others units around them. They'll stop moving to reach the given destination.</para>
    /// <para>They'll be considered as reach the given destination if they're at 2m from the destination + the radius of the sum their own radius and the one of the unit that has reached the destination.</para>
    /// </summary>
    private IEnumerator NotifyWhenReachDestination()
    {
        foreach (Transform ally in UnitSelection.Instance.UnitAllyList)
        {
            if (transform != ally
                && Vector3.Distance(transform.position, ally.position) < 2f + GetEntityRadius() + ally.GetComponent<ISize>().GetEntityRadius())
            {
                FlockAgent _flockAgent = ally.GetComponent<FlockAgent>();
                // Compares against PreviousDestination because this unit's own Destination has
                // already been cleared to zero on arrival. Turrets are allies with no FlockAgent.
                if (_flockAgent != null && _flockAgent.Destination == flockAgent.PreviousDestination)
                {
                    _flockAgent.StopMove(false, false);
                }
            }
        }
        // The check repeats every 0.1 seconds while the unit stays Idle, so allies that arrive
        // later are stopped too; any other state ends the loop.
        yield return new WaitForSeconds(0.1f);

        if (CurrentState == State.Idle)
        {
            StartCoroutine(NotifyWhenReachDestination());
        }
    }

    private void ResetRangeDetection()
    {
        // A dead unit keeps its narrowed range, because this reset is scheduled 30 seconds after
        // the unit was marked blocked.
        if (CurrentState != State.Dead)
        {
            isBlocked = false;
            DetectionRange = defaultDetectionRange;
            // Zero gives the unit a fresh set of approach attempts for CheckUnitIsBlocked to
            // count.
            attemptsToReachTarget = 0;
        }
    }

    #endregion

    public void SetRoom(int _roomIndex)
    {
        // The agent's room index and this unit's copy are always set together.
        flockAgent.RoomIndex = _roomIndex;
        roomIndex = _roomIndex;
    }
    
    /// <summary>
    /// Moves the entity to the given position
    /// </summary>
    /// <param name="_position">Destination</param>
    /// <param name="_hasPriority"></param>
    public void Move(Vector3 _position, bool _hasPriority = true)
    {
        // Dropping the current target first keeps an ordered move from being pulled back into an
        // attack.
        UnsubscribeTarget();
        flockAgent.IsStopped = false;
        flockAgent.SetDestination(_position, false);

        // Without priority, the destination changes but the state and attack animation stay as
        // they are, so a current attack state carries on.
        if (_hasPriority)
        {
            SetAnimationBoolValue(AttackAnim, false);
            StateMachine = State.Move;
        }
    }

    public override void Hurt(float _damage, Interfaces.IDamageable _attacker = null, bool _stun = false, float _stunDuration = 0)
    {
        if (_stun)
        {
            // A stunned unit halts its agent before the base class applies the damage and the
            // stun.
            flockAgent.StopMove(false, true);
        }
        base.Hurt(_damage, _attacker, _stun, _stunDuration);
    }

    /// <summary>
    /// Displays the selection circle under the entity
    /// </summary>
    public override void Select()
    {
        SelectGo.SetActive(true);
    }

    /// <summary>
    /// Hides the selection circle under the entity
    /// </summary>
    public override void Deselect()
    {
        SelectGo.SetActive(false);
    }

    #region Attack

    protected override void CheckIfHasTarget(bool _notifyAllies = true)
    {
        if (CheckTarget())
        {
            // A stunned unit with a target keeps its current state rather than switching to
            // attack.
            if (CurrentState != State.Stun)
            {
                SwitchToAttack(_notifyAllies);
            }
        }
        else
        {
            // Without a target, enemies search for a room or the nexus to attack, while allies
            // wait idle.
            if (CurrentSide == Side.Enemy)
            {
                CheckClosestRoom();
            }
            else
            {
                StateMachine = State.Idle;
            }
        }
    }

    protected void CheckClosestRoom()
    {
        // targetDistance is passed by reference to CheckInRange for each candidate in turn;
        // roomDistance tracks the nearest room that is out of reach.
        float targetDistance = Mathf.Infinity;
        float roomDistance = Mathf.Infinity;
        Vector3 destination = Vector3.zero;

        // With no next grid positions listed, the enemy heads for the nexus and takes it as target
        // once within half the width of its box collider.
        if (RoomManager.Instance.GetTabNextPos().Count == 0)
        {
            Vector3 nexus = ((MonoBehaviour)UnitManager.nexus).transform.position;
            if (CheckInRange(nexus, ref targetDistance, ((MonoBehaviour)UnitManager.nexus).GetComponent<BoxCollider>().size.x / 2f, true))
            {
                target = UnitManager.nexus;
            }
            else if (flockAgent.Destination != nexus)
            {
                flockAgent.SetDestination(nexus, false);
            }
        }
        else
        {
            foreach (Vector2Int pos in RoomManager.Instance.GetTabNextPos())
            {
                // Grid positions marked dead are never considered.
                if (Grid.Instance.GetIsdead(pos.x, pos.y))
                {
                    continue;
                }
                
                // Grid coordinates are scaled into world space on the ground plane; pos (2, 3)
                // with scale 10 gives (20, 0, 30).
                Vector3 roomPos = new Vector3(pos.x * Grid.Instance.GetGridScale(), 0, pos.y * Grid.Instance.GetGridScale());
                if (CheckInRange(roomPos, ref targetDistance, 6f, true))
                {
                    // The instantiated room lying within 1 unit of this grid position becomes the
                    // target; if several match, the last one wins.
                    foreach (EventManager.RoomParam _instaniatedRoom in EventManager.GetListOfRoomsInstantied().Where(_roomInstantiated => Vector3.Distance(roomPos, _roomInstantiated.pos) < 1))
                    {
                        target = _instaniatedRoom.damageable;
                            
                        // destination holds the nearest out-of-reach room found so far, and zero
                        // means none has been found yet.
                        if (flockAgent.Destination != destination
                            && destination != Vector3.zero)
                        {
                            flockAgent.SetDestination(destination, false);
                        }
                    }
                    continue;
                }

                // Rooms out of reach compete on plain distance, and the closest becomes the
                // destination.
                float distanceFromRoom = Vector3.Distance(transform.position, roomPos);
                if (distanceFromRoom < roomDistance)
                {
                    roomDistance = distanceFromRoom;
                    destination = roomPos;
                }
            }
            // Vector3.zero stands for no destination, so nothing is set when every listed room was
            // dead or in reach.
            if (flockAgent.Destination != destination
                && destination != Vector3.zero)
            {
                flockAgent.SetDestination(destination, false);
            }
        }
        // Runs whether or not a target was found, and turns the search result into AttackServer or
        // Idle.
        CheckIfHasRoom();
    }

    protected virtual void CheckIfHasRoom()
    {
        if (CheckTarget())
        {
            SwitchToAttackServer();
        }
        else
        {
            StateMachine = State.Idle;
        }
    }
    #endregion

    protected override IEnumerator AttackEntity()
    {
        if (!CanUnitAttack())
        {
            yield break;
        }
        
        float dist = Vector3.Distance(((MonoBehaviour)target).transform.position, transform.position);
        float targetRadius;
        // Units and workers report their own radius; any other target uses the full X size of its
        // box collider.
        if (((MonoBehaviour)target).GetComponent<EntityAI>() || ((MonoBehaviour)target).GetComponent<WorkerAI>())
        {
            targetRadius = ((ISize)target).GetEntityRadius();
        }
        else
        {
            targetRadius = ((MonoBehaviour)target).GetComponent<BoxCollider>().size.x;
        }

        // Reach adds both radii to the attack range; with AtkRange 2, own radius 0.5 and target
        // radius 0.5, the unit strikes when under 3 units away.
        if (dist < AtkRange + capsuleCollider.radius + targetRadius)
        {
            attemptsToReachTarget = 0;
            flockAgent.StopMove(true, false);
            transform.LookAt(((MonoBehaviour)target).transform);
            SetAnimationBoolValue(AttackAnim, true);
        }
        else
        {
            // A unit found blocked leaves the attack here without moving.
            if (CheckUnitIsBlocked(dist)) yield break;
            SetAnimationBoolValue(AttackAnim, false);
            // Otherwise the unit chases the target's current position and waits
            // UpdateTargetPosition seconds before checking again.
            flockAgent.SetDestination(((MonoBehaviour)target).transform.position, false);
            yield return new WaitForSeconds(UpdateTargetPosition);
            // Setting the attack state again runs the attack routine again after the wait with the
            // target's new position.
            if (CurrentState != State.Dead && CurrentState != State.Stun) StateMachine = CurrentState == State.Attack ? State.Attack : State.AttackServer;
        }
    }

    private bool CheckUnitIsBlocked(float _dist)
    {
        if (!isBlocked)
        {
            // Only near misses count: with AtkRange 3, an approach from under 13 units adds an
            // attempt.
            if (_dist < AtkRange + 10f)
            {
                attemptsToReachTarget++;
            }

            // The sixth counted attempt marks the unit blocked, narrows detection to its attack
            // range for 30 seconds, drops the target and sets the unit idle.
            if (attemptsToReachTarget > 5)
            {
                isBlocked = true;
                DetectionRange = AtkRange;
                Invoke(nameof(ResetRangeDetection), 30);
                UnsubscribeTarget();

                StateMachine = State.Idle;
                return true;
            }
        }
        return false;
    }

    protected override void Death()
    {
        //Swarm
        flockAgent.AgentFlock.agents.Remove(flockAgent);

        // Every saved structure forgets this unit, and an enemy is also removed from each
        // structure's enemy record.
        for (int i = 0; i < SaveRoomManager.Instance.gm.Count; i++)
        {
            if (SaveRoomManager.Instance.gm[i] != null 
                && SaveRoomManager.Instance.gm[i].GetComponent<Structure>() != null
                && gameObject != null)
            {
                SaveRoomManager.Instance.gm[i].GetComponent<Structure>()?.RemoveEntity(gameObject);
                if (CurrentSide == Side.Enemy)
                {
                    SaveRoomManager.Instance.gm[i].GetComponent<Structure>()?.RemoveEnemies(gameObject);
                }
            }
        }
        if (CurrentSide == Side.Enemy)
        {
            GameController.Instance.CurrentEnemyCount -= 1;
        }
        // If this unit leads the selection, the selection page is closed, since that page shows
        // the first selected unit.
        if (UnitSelection.Instance.UnitsSelected.Count > 0 && UnitSelection.Instance.UnitsSelected[0] == transform)
        {
            SelectManager.Instance.ActiveUI(null, 0);
            SelectManager.Instance.Select(false);
        }
        base.Death();
    }
    
    /// <summary>
    /// While attacking, counts down the delay first and then the reload; when both run out, they
    /// restart at half their full values.
    /// </summary>
    private void CooldownUI()
    {
        if (CurrentState == State.Attack)
        {
            cooldownDelay -= Time.deltaTime;
            
            if (cooldownDelay <= 0)
            {
                cooldownDelay = 0;
                cooldownReload -= Time.deltaTime;
                            
                if (cooldownReload <= 0)
                {
                    cooldownReload = 0;
                    cooldownReload = WeaponReload / 2;
                    cooldownDelay = WeaponDelay / 2;
                }
            }
        }
    }
    
    public float GetUnitStat(string _statId)
    {
        // Unknown ids return 0, and WorkerAI.GetUnitStat answers the same ids.
        switch (_statId)
        {
            case "lifeMax" :
                return HealthMax;
            case "damage" :
                return Atk;
            case "range" :
                return AtkRange;
            default :
                return 0;
        }
    }

    public float GetEvolutiveValue(string _statId)
    {
        switch (_statId)
        {
            case "cooldownMax" :
                return cooldownMax;
            case "cooldown" :
                // Time left in the current weapon cycle, read against cooldownMax.
                return cooldownDelay + cooldownReload;
            case "life" :
                return Health;
            default :
                return 0;
        }
    }

    protected override void OnDestroyTarget(Interfaces.IDamageable _damageable)
    {
        // A dead unit ignores the destruction of its target.
        if (CurrentState != State.Dead)
        {
            base.OnDestroyTarget(_damageable);
        }
    }
}

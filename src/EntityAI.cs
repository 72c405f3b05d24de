using System.Collections;
using System.Collections.Generic;
using Interfaces;
using UnityEngine;

/// <summary>
/// Base for every battle unit. Setting StateMachine is the only way states take effect, because its
/// setter starts the matching behaviour (target search, attack coroutine, stun or death).
/// </summary>
public abstract class EntityAI : MonoBehaviour, ISelectable, IDamageable, IAttacker, IStats, ISize
{
    /// <value>The current side of the entity (if ally or enemy)</value>
    public Side CurrentSide;

    /// <value>The entity dead (or not)</value>
    [HideInInspector] public bool IsDead;

    /// <value>Entity's life max</value>
    [HideInInspector] public float HealthMax;

    protected static readonly int IdleAnim = Animator.StringToHash("Idle");
    protected static readonly int AttackAnim = Animator.StringToHash("Attack");
    protected static readonly int StunAnim = Animator.StringToHash("Stun");
    private static readonly int DeathAnim = Animator.StringToHash("Dead");
    protected static readonly int StateProperty = Shader.PropertyToID("_State");

    [Header("AI")] [SerializeField] protected State CurrentState;

    /// <value>The radius of detection of the entity (from the centre)</value>
    [SerializeField] protected float DetectionRange;

    /// <value>The time between two detections on the entity</value>
    [SerializeField] protected float DelayBetweenRaycast;

    /// <value>The distance from which the Ally will notify his surroundings</value>
    [SerializeField] protected float NotifyAlliesDistance;


    [Header("Stats")]
    /// <value>The entity's life total</value>
    [SerializeField]
    public float Health;

    [SerializeField]
    /// <value>Entity's attack damage</value>
    protected float Atk;

    [SerializeField]
    /// <value>Entity's attack range</value>
    protected float AtkRange;

    [SerializeField]
    /// <value>Entity's attack speed</value>
    protected float AtkSpd;


    /// <value>The timer before shooting (0 = shoot instantly). This is the time during shoot's animation where entity can't move.</value>
    [Header("Timers"),
     SerializeField]
    protected float WeaponDelay;

    /// <value>Time between two shoots</value>
    [SerializeField]
    protected float WeaponReload;

    [SerializeField]
    /// <value>The timer before entity's death (until he disappeared</value>
    private float DeathDelay;

    [SerializeField]
    /// <value>Faction of the entity</value>
    private Factions CurrentFaction = Factions.NONE;

    /// <value>The Ally's cursor will appear above it when it is selected by the player.</value>
    [Header("Others"),
     SerializeField]
    protected GameObject SelectGo;

    /// <value>The projectile's prefab for ranged entity</value>
    [SerializeField] protected GameObject Proj;

    /// <value>The projectile's spawn point from the entity</value>
    [SerializeField] protected Transform WeaponAnchor;

    /// <value>Muzzle prefab when attacking</value>
    [SerializeField] protected GameObject Fuzzle;

    /// <value>Target layer</value>
    [SerializeField] protected LayerMask WallLayerMask;

    [SerializeField] private Renderer EntityRenderer;


    [SerializeField] private GameObject Shadow;


    [Header("Sounds"), SerializeField] protected SoundsName AttackSound;


    [SerializeField] private SoundsName DeathSound;


    /// <value>The target to attack</value>
    protected IDamageable target;

    /// <value>Time before shooting animation</value>
    protected float cooldownDelay;

    /// <value>Time before entity can detect new target to go</value>
    protected float cooldownReload;

    /// <value>As it's not recommended to use while() loop, I made a second solution where this variable go from 0 to 3 when entity go toward to an unreachable target</value>
    protected int attemptsToReachTarget;

    /// <value>Reserve of projectiles if needed</value>
    protected GameObject projectilePool;

    /// <value>Entity's collider</value>
    protected CapsuleCollider capsuleCollider;

    /// <value>Dissolve value which is used for dissolving material when entity is death</value>
    protected float dissolveValue;


    private Animator animator;

    private bool isStun;

    private HealthBar healthBar;


    private Material entityMaterial;

    private Material stunMaterial;

    /// <value>If the entity can react to attacks by notifying its allies</value>
    private bool canNotify = true;


    /// <summary>
    /// Clamps to HealthMax, and any value at or below zero switches to Dead before the new health
    /// is stored. Awake sets HealthMax before the first write here, and healthBar must exist, since
    /// this setter refreshes the bar while the unit is alive.
    /// </summary>
    private float SetHealth
    {
        get => Health;
        set
        {
            if (value > HealthMax)
            {
                Health = HealthMax;
            }
            else
            {
                if (value <= 0)
                {
                    // Entering Dead runs Death() right away, so the health bar and list removals
                    // happen inside this setter.
                    StateMachine = State.Dead;
                }

                Health = value;
            }

            if (!IsDead)
            {
                healthBar.UpdateHealthBar(Health, HealthMax);
            }
        }
    }

    public enum Side
    {
        Ally,
        Enemy
    }

    public enum State
    {
        Idle,
        Attack,
        AttackServer,
        Move,
        Stun,
        Dead,
        None
    }

    
    /// <value>A delegate event to see if the monster is totally destroyed</value>
    public event DamageableDelegate OnDestroyDamageable;

    
    /// <value>Entity's state machine</value>
    public State StateMachine
    {
        get => CurrentState;
        set
        {
            CurrentState = value;
            switch (value)
            {
                case State.Idle:
                    SetAnimationBoolValue(AttackAnim, false);
                    // The next target search is delayed by DelayBetweenRaycast, so re-entering
                    // Idle several times queues several searches. LookingForTargets ignores any
                    // that fire outside Idle.
                    Invoke(nameof(LookingForTargets), DelayBetweenRaycast);
                    break;
                case State.Attack:
                case State.AttackServer:
                    // The coroutine is started by name so that OnDestroyTarget can stop it with
                    // StopCoroutine(nameof(AttackEntity)).
                    StartCoroutine(nameof(AttackEntity));
                    break;
                case State.Stun:
                    Stun();
                    break;
                case State.Dead:
                    Death();
                    break;
            }
        }
    }

    /// <summary>
    /// Initialize entity's health
    /// </summary>
    /// <param name="_health">New entity's health</param>
    /// <param name="_healthMax">New entity's health max</param>
    public void InitializeHealth(float _health, float _healthMax)
    {
        HealthMax = _healthMax;
        // HealthMax must be set before health, or the clamp in SetHealth would use the old
        // maximum.
        SetHealth = _health;
    }


    /// <summary>
    /// Registration and faction bonuses happen here, before Start. The bonus multiplies Health
    /// before HealthMax is copied from it, so with a 1.5 buff and 100 Health, both end up at 150.
    /// </summary>
    protected virtual void Awake()
    {
        /// Check if unit is Ally or Enemy
        if (CurrentSide == Side.Ally)
        {
            // Add current Ally to Ally's list (to check if number of max object is not reached)
            UnitSelection.Instance.UnitAllyList.Add(transform);

            // Get faction bonus 
            CurrentFaction = GameManager.Instance.Faction;
            SetFactionStats(CurrentFaction);
        }
        else
        {
            // Add current Enemy to Enemy's list
            UnitSelection.Instance.UnitEnemyList.Add(transform);
        }

        // Health initialization
        HealthMax = Health;

        // Get the health bar
        healthBar = GetComponentInChildren<HealthBar>();
        // The bar stays hidden until something else shows it. Death hides it again.
        healthBar.gameObject.SetActive(false);


        // Idle entity
        StateMachine = State.Idle;
    }

    protected virtual void Start()
    {
        // Get animator & collider
        if (GetComponentInChildren<Animator>() != null)
        {
            animator = GetComponentInChildren<Animator>();
        }

        capsuleCollider = GetComponent<CapsuleCollider>();

        // Find the renderer and material to apply the dissolved shader when entity is death and stun shader when he gets hurted
        entityMaterial = EntityRenderer.material;
        // A second material slot is optional. Every stun-shader call checks it for null.
        if (EntityRenderer.materials.Length > 1)
        {
            stunMaterial = EntityRenderer.materials[1];
        }


        if (CurrentSide == Side.Ally)
        {
            // Runs after the faction bonus from Awake, so spawn upgrades multiply the
            // already-buffed stats.
            UpgradeStatsWhenSpawning();
        }


        // Weapon's cooldown (reload & delay between two shoots)
        cooldownDelay = WeaponDelay;
        cooldownReload = WeaponReload;
    }

    protected virtual void Update()
    {
        #region Sounds

        SoundsManager.SetDistanceEffect(AttackSound, gameObject);
        SoundsManager.SetDistanceEffect(DeathSound, gameObject);
        SoundsManager.ClearInstances(AttackSound, gameObject);
        SoundsManager.ClearInstances(DeathSound, gameObject);

        #endregion


        if (IsDead)
        {
            // Increases by one per second after death. It drives the dissolve shader's _State
            // until DestroyEntity removes the object after DeathDelay.
            dissolveValue += Time.deltaTime;
            entityMaterial.SetFloat(StateProperty, dissolveValue);
        }
    }


    /// <summary>
    /// Give entity's radius
    /// </summary>
    public virtual float GetEntityRadius()
    {
        return capsuleCollider.radius;
    }

    /// <summary>
    /// Make a bool animation based on animation's hashCode
    /// </summary>
    /// <param name="_id">HashCode</param>
    /// <param name="_value">True or False</param>
    protected void SetAnimationBoolValue(int _id, bool _value)
    {
        if (animator != null)
        {
            animator.SetBool(_id, _value);
        }
    }

    /// <summary>
    /// Detect if entity is in range or not (and if a wall is between him if he needs to check it)
    /// </summary>
    /// <param name="_targetPos">Target position</param>
    /// <param name="_closestTargetDist">Closest distance between entity and target</param>
    /// <param name="_enemyRadius">Target's radius</param>
    /// <param name="_checkWall">For check if there are a wall between entity and target or not</param>
    protected bool CheckInRange(Vector3 _targetPos, ref float _closestTargetDist, float _enemyRadius,
        bool _checkWall = true)
    {
        // Uses edge-to-edge spacing by taking off both radii. With a centre distance of 8 and radii
        // of 1 and 1.5, this gives 5.5.
        float _dist = Vector3.Distance(transform.position, _targetPos) - capsuleCollider.radius - _enemyRadius;
        if (_dist < DetectionRange && _dist < _closestTargetDist)
        {
            // Only here, layers 20, 21 and 22 also block line of sight on top of WallLayerMask.
            if (_checkWall && !Physics.Linecast(transform.position, _targetPos, out _, WallLayerMask|1<<20|1<<21|1<<22))
            {
                _closestTargetDist = _dist;
                return true;
            }

            if (!_checkWall)
            {
                _closestTargetDist = _dist;
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Switch state to Attack
    /// </summary>
    /// <param name="_notify">Notify to allies</param>
    protected void SwitchToAttack(bool _notify = false)
    {
        // Expects target to be set already, as CheckClosestTarget does. A null target throws here.
        target.OnDestroyDamageable += OnDestroyTarget;
        StateMachine = State.Attack;

        if (_notify)
        {
            NotifyAllies(CurrentSide == Side.Ally ? UnitSelection.Instance.UnitAllyList : UnitSelection.Instance.UnitEnemyList);
        }
    }

    /// <summary>
    /// Switch state to Attack
    /// </summary>
    /// <param name="_target">The targeted entity</param>
    private void SwitchToAttack(IDamageable _target)
    {
        if (_target != null)
        {
            target = _target;

            target.OnDestroyDamageable += OnDestroyTarget;
            StateMachine = State.Attack;
        }
    }

    /// <summary>
    /// Switch state to Attack
    /// </summary>
    protected void SwitchToAttackServer()
    {
        if (CurrentState != State.Stun)
        {
            // Same precondition: target must be non-null before a server attack is requested.
            target.OnDestroyDamageable += OnDestroyTarget;

            StateMachine = State.AttackServer;
        }
    }

    /// <summary>
    /// Notify all the ally around him if he detects an enemy in his range
    /// </summary>
    /// <param name="_alliesUnit">All of the Ally's units</param>
    private void NotifyAllies(List<Transform> _alliesUnit)
    {
        foreach (Transform _ally in _alliesUnit)
        {
            // Get the distance between unit and ally while checking all the ally
            float _dist = Vector3.Distance(transform.position, _ally.position);


            // Check if checked unit is not this script's GameObject, within the distance, and if no walls are blocking the mutual detection
            if (gameObject != _ally.gameObject && 
                _dist < NotifyAlliesDistance + capsuleCollider.radius + _ally.GetComponent<ISize>().GetEntityRadius() &&
                !Physics.Linecast(transform.position, _ally.position, out _, WallLayerMask) &&
                !_ally.GetComponent<HealerAI>()
               )
            {
                // Get the ally's interface to call the Attack(IDamageable _target) function
                _ally.GetComponent<IAttacker>()?.Attack(target);
            }
        }
    }

    /// <summary>
    /// Unsubsribe from the target's delegate
    /// </summary>
    protected void UnsubscribeTarget()
    {
        if (target != null)
        {
            target.OnDestroyDamageable -= OnDestroyTarget;
            target = null;
        }
    }

    /// <summary>
    /// Check if the target exists or not
    /// </summary>
    /// <returns>True if target is not overrun</returns>
    protected virtual bool CanUnitAttack()
    {
        if (CurrentState != State.Attack && CurrentState != State.AttackServer)
        {
            return false;
        }

        // Equals(null) catches a destroyed Unity object that is still referenced through the
        // interface.
        if (target == null || target.Equals(null))
        {
            if (CurrentState != State.Idle)
            {
                StateMachine = State.Idle;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Initialize faction bonus
    /// </summary>
    /// <param name="_factions">Faction</param>
    private void SetFactionStats(Factions _factions)
    {
        GameManager.Instance.ChangeFaction(_factions);

        // Applies the faction multipliers once per unit. It changes only Health and Atk. Flock
        // handles speed.
        Health *= GameManager.Instance.FactionStats.UnitHPBuff;
        Atk *= GameManager.Instance.FactionStats.Damage;
    }


    /// <summary>
    /// Empty in the base class, will contain the function to handle the Ally's click action
    /// </summary>
    public virtual void Select()
    {
    }

    /// <summary>
    /// Empty in the base class, will contain the function to handle the Ally's forget about player's action
    /// </summary>
    public virtual void Deselect()
    {
    }


    /// <summary>
    /// Handle the entity's damages (and stun if needed)
    /// </summary>
    /// <param name="_attacker">Attacker to target after being hurted by him</param>
    public virtual void Hurt(float _damage, IDamageable _attacker, bool _stun, float _stunDuration)
    {
        // If skill deal stun
        if (_stun)
        {
            isStun = true;
            // Damage lands before the state becomes Stun. If the hit is fatal, the unit is already
            // Dead, and the Stun branch then checks Health and re-enters Dead.
            SetHealth -= _damage;
            StateMachine = State.Stun;
            // EndStun checks for Dead, so a stun that ends after death does nothing.
            Invoke(nameof(EndStun), _stunDuration);
        }

        // Else, just receive damage
        else
        {
            SetHealth -= _damage;
            if (_attacker != null)
            {
                if (canNotify && !isStun) // To prevent unit to go back if target is unreachable
                {
                    if (CurrentState == State.Idle || CurrentState == State.AttackServer)
                    {
                        // Switch to Attack state, dropping the target and attack under way
                        StopCoroutine(nameof(AttackEntity));
                        Attack(_attacker);

                        // Notify friend in area
                        NotifyAllies(CurrentSide == Side.Ally ? UnitSelection.Instance.UnitAllyList : UnitSelection.Instance.UnitEnemyList);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Attack command if the ally is attack by an enemy unit
    /// </summary>
    public void Attack(IDamageable _target)
    {
        UnsubscribeTarget();
        SwitchToAttack(_target);
    }

    /// <summary>
    /// Upgrade entity's stats
    /// </summary>
    /// <param name="_health">Health (Hp)</param>
    /// <param name="_atk">Attack damages</param>
    /// <param name="_atkRange">Attack range</param>
    /// <param name="_atkSpeed">Attack speed</param>
    public void UpgradeStats(float _health, float _atk, float _atkRange, float _atkSpeed)
    {
        // These are multipliers, not additions. For example, a factor of 1.2 on 100 Health gives
        // 120. HealthMax rises with it.
        HealthMax *= _health;
        Health *= _health;
        Atk *= _atk;
        AtkRange *= _atkRange;
        AtkSpd *= _atkSpeed;
    }

    protected virtual void UpgradeStatsWhenSpawning()
    {
    }

    /// <summary>
    /// Make ally return to idle if he was stunned
    /// </summary>
    private void EndStun()
    {
        if (CurrentState != State.Dead)
        {
            if (stunMaterial != null)
            {
                stunMaterial.SetFloat("_State", 2f);
            }

            SetAnimationBoolValue(StunAnim, false);

            StateMachine = State.Idle;
            isStun = false;
        }
    }

    /// <summary>
    /// Look for all the targets around the unit and call another function to choose an unit as a target
    /// </summary>
    protected virtual void LookingForTargets()
    {
        if (CurrentState == State.Idle)
        {
            attemptsToReachTarget = 0;
            // Allies search the enemy list and enemies search the ally list.
            CheckClosestTarget(CurrentSide == Side.Ally ? UnitSelection.Instance.UnitEnemyList : UnitSelection.Instance.UnitAllyList);
        }
    }

    /// <summary>
    /// Check if an enemy is nearby
    /// </summary>
    protected virtual void CheckClosestTarget(List<Transform> _enemies)
    {
        // Starts at infinity, so the first enemy in range and in sight always becomes the target,
        // provided it is inside DetectionRange.
        float _closestTargetDist = Mathf.Infinity;


        // Using foreach, this is the optimized way to loop through a list: https://forum.unity.com/threads/which-is-better-for-performance-list-foreach-or-for-i.653213/
        foreach (Transform _enemy in _enemies)
        {
            // Check if enemy is in range and if no wall is between him and potentially target
            if (CheckInRange(_enemy.transform.position, ref _closestTargetDist, _enemy.GetComponent<ISize>().GetEntityRadius()))
            {
                // The last qualifying enemy wins. Each new match is strictly closer than the one
                // before.
                target = _enemy.GetComponent<IDamageable>();

                // Add a small caracteristic for unit to randomly target a monster when he's in attack range
                if (Vector3.Distance(transform.position, _enemy.transform.position) <
                    AtkRange + capsuleCollider.radius + _enemy.GetComponent<ISize>().GetEntityRadius() &&
                    Random.Range(0, 4) == 0)
                {
                    break;
                }
            }
        }
        
        // Go to attack state
        CheckIfHasTarget();
    }

    /// <summary>
    /// Check if unit has an existing living target
    /// </summary>
    protected bool CheckTarget()
    {
        return target != null && !target.Equals(null);
    }


    /// <summary>
    /// Returns if the enemy has a target or not as a bool to check if he can go to the Attack state
    /// </summary>
    protected virtual void CheckIfHasTarget(bool _notifyAllies = true)
    {
        if (CheckTarget())
        {
            // Go to attack state
            if (CurrentState != State.Stun)
            {
                // Uses the parameterless overload, so allies are not notified here, whatever
                // _notifyAllies is.
                SwitchToAttack();
            }
        }

        // Empty target variable
        else
        {
            // Re-entering Idle schedules the next search. This keeps the search loop running while
            // there is no target.
            StateMachine = State.Idle;
        }
    }


    /// <summary>
    /// Entity shoot coroutine
    /// </summary>
    protected virtual IEnumerator AttackEntity()
    {
        yield return null;
    }


    /// <summary>
    /// Called when a shot ends. It restarts the same attack state so the coroutine runs again, but
    /// only while the target is still valid.
    /// </summary>
    public void FinishShoot()
    {
        // Exist to see if I can go back attacking or not
        if (CanUnitAttack())
        {
            if (CurrentState == State.Attack)
            {
                StateMachine = State.Attack;
            }
            else if (CurrentState == State.AttackServer)
            {
                StateMachine = State.AttackServer;
            }
        }
    }

    /// <summary>
    /// Entity's projectile launch
    /// </summary>
    public virtual void ProjectileLaunch()
    {
        // A projectile is fired only while the target is alive. The aim point is raised 2 units
        // above the target's origin.
        if (target != null && !target.Equals(null))
        {
            // Play sound
            SoundsManager.Play(AttackSound, gameObject);
            
            // Check if projectile's fuzzle != null to activate it
            if (Fuzzle != null)
            {
                Fuzzle.SetActive(true);
                Invoke(nameof(DisableFuzzle), 0.5f);
            }


            // Reuse a pooled projectile if available, else instantiate a prefab
            if (projectilePool.transform.childCount > 0)
            {
                // Get projectile
                GameObject _newProj = projectilePool.transform.GetChild(0).gameObject;
                _newProj.transform.SetParent(null);

                // Initialize position & rotation
                _newProj.transform.position = WeaponAnchor.transform.position;
                _newProj.transform.rotation = Quaternion.identity;
                _newProj.SetActive(true);

                // Get the projectile componant
                _newProj.GetComponent<Projectile>().Initialize(Atk, WeaponAnchor.transform.position,
                    ((MonoBehaviour)target).transform.position + new Vector3(0, 2, 0), this, gameObject.layer,
                    projectilePool);
            }
            else
            {
                // Instantiate & get projectile
                Instantiate(Proj, WeaponAnchor.transform.position, Quaternion.identity)
                    .GetComponent<Projectile>()
                    .Initialize(Atk, WeaponAnchor.transform.position
                        , ((MonoBehaviour)target).transform.position + new Vector3(0, 2, 0)
                        , this, gameObject.layer, projectilePool);
            }
        }
    }

    /// <summary>
    /// Useful to stop continue particle particle muzzle when entity stops shooting
    /// </summary>
    public void DisableFuzzle()
    {
        // Both looping weapon sounds are stopped on every unit, whichever sound that unit actually
        // plays.
        SoundsManager.Stop(SoundsName.FlameThrowerLoop_Battle, gameObject, FMOD.Studio.STOP_MODE.IMMEDIATE);
        SoundsManager.Stop(SoundsName.MinigunShoot_Battle, gameObject, FMOD.Studio.STOP_MODE.IMMEDIATE);
        Fuzzle.SetActive(false);
    }


    /// <summary>
    /// Stun state of entity
    /// </summary>
    private void Stun()
    {
        if (stunMaterial != null)
        {
            stunMaterial.SetFloat("_State", 0f);
        }

        attemptsToReachTarget = 0;
        SetAnimationBoolValue(StunAnim, true);
        SetAnimationBoolValue(IdleAnim, true);
        SetAnimationBoolValue(AttackAnim, false);
        UnsubscribeTarget();

        // Covers a stun that lands a fatal hit. Without this check, the unit would stay in the
        // Stun state.
        if (Health <= 0)
        {
            StateMachine = State.Dead;
        }
    }

    /// <summary>
    /// Make Ally death (if he does)
    /// </summary>
    protected virtual void Death()
    {
        // Check if unit is Ally or Enemy to remove it from the Ally's/Enemy's list
        if (CurrentSide == Side.Ally)
        {
            // The unit is removed from the selection as well as the ally list, so a dead unit
            // cannot stay selected.
            UnitSelection.Instance.UnitAllyList.Remove(transform);
            UnitSelection.Instance.UnitsSelected.Remove(transform);
        }
        else
        {
            UnitSelection.Instance.UnitEnemyList.Remove(transform);
        }


        if (stunMaterial != null)
        {
            stunMaterial.SetFloat("_State", 2f);
        }

        SetAnimationBoolValue(DeathAnim, true);

        // Unsubscribe all monsters from the delegate as the target will be destroyed
        UnsubscribeTarget();

        // Moving to layer 0 takes the dying unit out of layer-based queries while the dissolve
        // effect plays.
        gameObject.layer = 0;

        // Attackers unsubscribe themselves inside OnDestroyTarget, so the invocation list shrinks
        // while this event runs.
        OnDestroyDamageable?.Invoke(this);

        // Reset to 0 when ally dies
        attemptsToReachTarget = 0;
        
        if (SelectGo != null)
        {
            Deselect();
        }

        if (Shadow != null)
        {
            Shadow.SetActive(false);
        }

        healthBar.gameObject.SetActive(false);


        SoundsManager.Play(DeathSound, gameObject);
        Invoke(nameof(DestroyEntity), DeathDelay);
    }

    /// <summary>
    /// Destroy finally the ally 
    /// </summary>
    private void DestroyEntity()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Function which will handle what's happened when the target is destroyed
    /// </summary>
    /// <param name="_damageable">The IDamageable interface from the target</param>
    protected virtual void OnDestroyTarget(IDamageable _damageable)
    {
        // Unsubscribes from the event object passed in, even if it is no longer the current
        // target.
        _damageable.OnDestroyDamageable -= OnDestroyTarget;
        if (target == _damageable)
        {
            target = null;
        }

        StopCoroutine(nameof(AttackEntity));

        if (CurrentState == State.Attack || CurrentState == State.AttackServer) // To prevent ally to go back if target is unreachable
        {
            // Blocks retargeting from hits for 2 seconds after a kill. The same comment on the
            // related Hurt check says this keeps units from going back when the target is
            // unreachable.
            canNotify = false;
            Invoke(nameof(CanNotifyAgain), 2f);
        }
    }

    /// <summary>
    /// Wait a bit before re-noitfy to go back in the battle
    /// </summary>
    private void CanNotifyAgain()
    {
        // A dead unit never has notifying switched back on.
        if (CurrentState != State.Dead)
        {
            canNotify = true;
        }
    }
}

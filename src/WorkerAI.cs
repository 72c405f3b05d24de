using System.Collections.Generic;
using UnityEngine;

public class WorkerAI : MonoBehaviour, Interfaces.ISelectable, Interfaces.IDamageable, Interfaces.IMovable, ISize
{
    /// <summary>
    /// The animator parameter hash is worked out once and shared by all workers.
    /// </summary>
    private static readonly int RepairAnim = Animator.StringToHash("Repair");

    [Header("AI")]
    [SerializeField]
    private float NotifyAlliesDistance;
    [Header("Stats")]
    [SerializeField] [Range(0, 100)]
    public float Health;
    [HideInInspector]
	public float HealthMax;
    
    [HideInInspector]
    public bool IsDead;

    [Header("Timers")]
    [SerializeField]
    private float DeathDelay;

    [Header("Others")]
    [SerializeField]
    private GameObject SelectGo;
    [SerializeField]
    private LayerMask WallLayerMask;
    [SerializeField]
    private GameObject Shadow;

    private Animator animator;
    private bool notify;

    private float SetHealth
    {
        get { return Health; }
        set
        {
            // A negative value that would take health above the maximum sets health to the maximum
            // instead.
            if (value < 0 && Health + value > HealthMax)
            {
                Health = HealthMax;
            }
            else
            {
                Health = value;
            }

            // Death is called on every change that leaves health at zero or below; the IsDead flag
            // in Death keeps it from running twice.
            if (Health <= 0)
            {
                Death();
            }
            // The health bar updates after the death check, so it also shows zero or below when
            // the worker dies.
            healthBar.UpdateHealthBar(Health, HealthMax);
        }
    }
    public event Interfaces.DamageableDelegate OnDestroyDamageable;
    #region CalculVelosity
    /// <summary>
    /// The same squared-speed test as in UnitAI, with a fixed tolerance of 0.005.
    /// </summary>
    private bool IsStationary => flockAgent.Velocity.sqrMagnitude < 0.005f * 0.005f;
    #endregion

    private HealthBar healthBar;
    private Interfaces.IDamageable target;
    private FlockAgent flockAgent;
    
    private int roomIndex;
    
    private CapsuleCollider capsuleCollider;

    private void Awake()
    {
        flockAgent = GetComponent<FlockAgent>();
    }

    private void Start()
    {
        // The worker registers as an ally here, which makes it able to get help calls and arrival
        // stops from other units.
        UnitSelection.Instance.UnitAllyList.Add(transform);
        capsuleCollider = GetComponent<CapsuleCollider>();
        if (GetComponentInChildren<Animator>() != null)
        {
            animator = GetComponentInChildren<Animator>();
        }
        healthBar = GetComponentInChildren<HealthBar>();
        // Whatever Health holds at start becomes the maximum.
        HealthMax = Health;
    }

    private void Update()
    {
        if (animator != null)
        {
            animator.SetBool("Idle", IsStationary);
        }
    }
    
    public float GetEntityRadius()
    {
        return capsuleCollider.radius;
    }

    public void SetRoom(int _roomIndex)
    {
        flockAgent.RoomIndex = _roomIndex;
        roomIndex = _roomIndex;
    }
    
    /// <summary>
    /// Removes the given amount of health from the worker
    /// </summary>
    /// <param name="_damage">Damage taken</param>
    /// <param name="_attacker"></param>
    /// <param name="_stun">Does the entity stop moving during the stun duration</param>
    /// <param name="_stunDuration">How long hte entity is stunned</param>
    public void Hurt(float _damage, Interfaces.IDamageable _attacker = null, bool _stun = false, float _stunDuration = 0f)
    {
        SetHealth -= _damage;
        // The most recent attacker is kept even after allies have already been alerted.
        target = _attacker;
        // Allies are alerted only on the first hit; the flag is never set back, so later attacks
        // call no one.
        if (!notify)
        {
            notify = true;
            NotifyAllies(UnitSelection.Instance.UnitAllyList);
        }
    }

    /// <summary>
    /// Warns other workers around them if they have been attacked. Then all workers that are able to will try to immobilize and attack the attacker
    /// </summary>
    /// <param name="_alliesUnit">List of all allies units</param>
    private void NotifyAllies(List<Transform> _alliesUnit)
    {
        foreach (Transform t in _alliesUnit)
        {
            float tDistance = Vector3.Distance(transform.position, t.position);
            // Only allies within NotifyAlliesDistance that have no wall between them and the
            // worker are asked to attack.
            if ((tDistance < NotifyAlliesDistance)
                && !Physics.Raycast(transform.position, t.position - transform.position, out RaycastHit hit, tDistance, WallLayerMask))
            {
                // Allies without IAttacker, such as other workers, are passed over.
                t.GetComponent<Interfaces.IAttacker>()?.Attack(target);
            }
        }
    }
    
    /// <summary>
    /// Destroy the unit
    /// </summary>
    private void Death()
    {
        // Guards against running the death steps twice, since SetHealth calls Death on every hit
        // at zero or below.
        if (!IsDead)
        {
            //variables
            IsDead = true;
            UnitSelection.Instance.UnitAllyList.Remove(transform);
            // A dead worker leading the selection closes its page, as a dead unit does.
            if (UnitSelection.Instance.UnitsSelected.IndexOf(transform) == 0) SelectManager.Instance.Select(false);
            UnitSelection.Instance.UnitsSelected.Remove(transform);

            //velocity
            flockAgent.AgentFlock.agents.Remove(flockAgent);
            
            //other
            Deselect();
            Shadow.SetActive(false);
            target = null;
            OnDestroyDamageable?.Invoke(this);
            // Moving the object to layer 0 takes it out of the layers used for raycasts and
            // selection.
            gameObject.layer = 0;

            //save
            foreach (var room in SaveRoomManager.Instance.gm)
            {
                room.GetComponent<Structure>().RemoveWorker(gameObject);
            }
            
            //event
            if (animator != null)
            {
                animator.SetBool("Dead", true);
            }

            UnitStorage.Instance.WorkerCount -= 1;
            // A worker takes up 2 places of unit storage, so that much is given back.
            UnitStorage.Instance.UnitStor -= 2;
            
            // The object stays in the scene for DeathDelay so the death animation can play out.
            Invoke(nameof(DestroyEntity), DeathDelay);
        }
    }

    public float GetUnitStat(string _statId)
    {
        switch (_statId)
        {
            case "lifeMax" :
                return HealthMax;
            case "damage" :
                return 0;
            case "range" :
                return 0;
            default :
                return 0;
        }
    }

    public float GetEvolutiveValue(string _statId)
    {
        switch (_statId)
        {
            case "cooldownMax" :
                return 0;
            case "cooldown" :
                return 0;
            case "life" :
                return Health;
            default :
                return 0;
        }
    }

    private void DestroyEntity()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Displays the selection circle under the entity
    /// </summary>
    public void Select()
    {
        SelectGo.SetActive(true);
    }

    /// <summary>
    /// Hides the selection circle under the entity
    /// </summary>
    public void Deselect()
    {
        SelectGo.SetActive(false);
    }

    /// <summary>
    /// Moves the worker to the given position
    /// </summary>
    /// <param name="_position">Destination</param>
    /// <param name="_hasPriority"></param>
    public void Move(Vector3 _position, bool _hasPriority = true)
    {
        flockAgent.SetDestination(_position, false);
    }
}

/*
 * Moves one member of a flock. Either an external velocity steers it directly through SetVelocity
 * and FlockMove, or its NavMeshAgent follows a path set by SetDestination. A flock must pass
 * itself to Initialize before the agent's Priority reflects the flock's. The zero vector in
 * Destination stands for "no target". IsStopped blocks velocity changes, movement, rotation and
 * new destinations.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Collider))]
public class FlockAgent : MonoBehaviour
{
    [HideInInspector]
    public int RoomIndex;
    public bool IsStopped;

    [HideInInspector]
    public bool IsAttacking;
    [HideInInspector]
    public bool IsStun;
    [HideInInspector]
    public int Priority;

    [HideInInspector]
    public NavMeshAgent agent;

    public Vector3 Velocity { get; private set; }
    public Flock AgentFlock { get; private set; }

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    private void Start()
    {
        // An agent that starts away from the world origin keeps its NavMeshAgent halted.
        if (transform.position != Vector3.zero) {
            agent.isStopped = true;
        }
    }

    public void Initialize(Flock _flock)
    {
        AgentFlock = _flock;
        Priority = _flock.Priority;
    }

    [HideInInspector]
    public Vector3 Destination = Vector3.zero;
    [HideInInspector]
    public Vector3 PreviousDestination = Vector3.zero;

    public Vector3 GetNavmeshPathCorner()
    {
        // Index 1 is the next corner after the agent's position, so check the length method
        // returns at least 2 first.
        return agent.path.corners[1];
    }

    public int GetNavmeshPathCornerLength()
    {
        return agent.path.corners.Length;
    }

    public void StopMove(bool _isAttacking = false, bool _isStun = false)
    {
        IsAttacking = _isAttacking;
        IsStun = _isStun;
        agent.SetDestination(Vector3.zero);
        Velocity = Vector3.zero;
        // PreviousDestination is left as it was, so it still holds the last target after a stop.
        Destination = Vector3.zero;
    }

    public void SetVelocity(Vector3 _velocity)
    {
        if (!IsStopped)
        {
            Velocity = _velocity;
        }
    }

    public void FlockMove()
    {
        if (!IsStopped)
        {
            // For example, a velocity of (5,0,0) over a 0.02 s frame moves the agent 0.1 units
            // along x.
            transform.position += Velocity * Time.deltaTime;
        }
    }

    public void FlockRotate(Vector3 _velocity)
    {
        if (!IsStopped && !IsAttacking)
        {
            // Because the damping velocity starts from zero on every call, each frame only turns
            // the agent part of the way toward _velocity.
            Vector3 currentVel = Vector3.zero;
            transform.forward = Vector3.SmoothDamp(transform.forward, _velocity, ref currentVel, 0.05f);
        }
    }

    public void SetDestination(Vector3 _position, bool _isAttacking = false)
    {
        if (!IsStopped)
        {
            IsAttacking = _isAttacking;
            PreviousDestination = _position;
            Destination = _position;
            agent.SetDestination(_position);
        }
    }
}

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of the old enemy robot (Mecha_T): its state, stats and route, the defenses it has in
/// sight (targets) and the defenses aiming at it (isTargets), kept in step with the defenses'
/// own lists as Defense does.
/// </summary>
public class EnemiesEntity : MonoBehaviour
{
    public enum EnemyState
    {
        Idle,
        Walk,
        Target,
        Attack,
        Dead
    }

    /// <summary>
    /// The points the robot walks to in turn; objectif is the index of the current one.
    /// </summary>
    [SerializeField] private Transform[] route;

    protected EnemyState state;
    protected int objectif;
    protected NavMeshAgent agent;
    protected Stats stats;
    protected float speed;
    protected float deadTime;

    protected List<GameObject> targets = new List<GameObject>();
    protected List<GameObject> isTargets = new List<GameObject>();

    #region Route

    /// <summary>
    /// Sends the agent to the route point of index objectif; past the last point it stays on the
    /// last one.
    /// </summary>
    protected void SearchDestination()
    {
        if (route.Length > 0)
        {
            agent.SetDestination(route[Mathf.Min(objectif, route.Length - 1)].position);
        }
    }

    #endregion

    #region Targets

    public EnemyState GetState() { return state; }

    /// <summary>
    /// Adds only if not already present, as trigger callbacks repeat every physics step.
    /// </summary>
    public void AddTarget(GameObject _gO)
    {
        if (!targets.Contains(_gO)) targets.Add(_gO);
    }

    public void DeleteTarget(GameObject _gO)
    {
        targets.Remove(_gO);
    }

    public void AddIsTarget(GameObject _gO)
    {
        if (!isTargets.Contains(_gO)) isTargets.Add(_gO);
    }

    public void DeleteIsTarget(GameObject _gO)
    {
        isTargets.Remove(_gO);
    }

    #endregion

    /// <summary>
    /// A shot of a defense (Fire, team 0) takes its damage from the robot's life; the robot dies
    /// once its life is down to zero.
    /// </summary>
    public void GetHurt(float _damage)
    {
        stats.life -= _damage;
    }
}

/*
 * Spawns and owns a list of agents and drives their steering each frame. Update recomputes a fifth
 * of the agents per frame: it gathers nearby units from the global ally and enemy lists, asks the
 * Behavior asset for a move, and scales and clamps it to MaxSpeed. Every agent then moves on its
 * last velocity. SaveFlock and LoadFlock store and restore each agent's health and transform under
 * keys built from AgentName and index.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;

public class Flock : MonoBehaviour
{
    /// <value> List of all flocking friend/enemy agents. </value>
    public readonly List<FlockAgent> agents = new List<FlockAgent>();

    /// <summary>
    /// Names spawned agents and prefixes their save keys. For example, "Soldier" and index 3 give
    /// "Soldier3_Health".
    /// </summary>
    [SerializeField] private string AgentName;
    [SerializeField] private FlockBehavior Behavior;
    [SerializeField] private GameObject AgentGo;

    [Range(1f, 100f), SerializeField] private float DriveFactor;
    [Range(1f, 100f), SerializeField] private float MaxSpeed;
    /// <summary>
    /// Also read by AvoidanceBehavior as its hit distance.
    /// </summary>
    [Range(1f, 100f), SerializeField] public float NeighborRadius;
    [Range(0, 10), SerializeField] public int Priority;
    [SerializeField] private bool IsAllyFlock;

    private float squareMaxSpeed;
    private float squareNeighborRadius;
    /// <summary>
    /// Pre-incremented, so the first agent is named with 1.
    /// </summary>
    private int agentIndex;
    /// <summary>
    /// Its remainder mod 5 picks which agents recompute this frame.
    /// </summary>
    private int countFrame;

    void Start()
    {
        // Comes first, so the squared speed includes the faction multiplier.
        SetFactionStats();
        InitializeFlock();
    }

    public void SaveFlock()
    {
        // The count key uses the GameObject's name, not AgentName.
        SaveSystem.AddObjectToSaveable(agents.Count, $"AgentsNb_{gameObject.name}");
        for (int _index = 0; _index < agents.Count; _index++)
        {
            EntityAI _agent = agents[_index].GetComponent<EntityAI>();
            // Workers are no EntityAI: their health is their WorkerAI's.
            WorkerAI _worker = agents[_index].GetComponent<WorkerAI>();

            // Each agent needs a WorkerAI or an EntityAI.
            SaveSystem.AddObjectToSaveable(_worker ? _worker.Health : _agent.Health, AgentName + _index + "_Health");
            SaveSystem.AddObjectToSaveable(_worker ? _worker.HealthMax : _agent.HealthMax, AgentName + _index + "_HealthMax");
            SaveSystem.AddObjectToSaveable(agents[_index].transform.position, AgentName + _index + "_Position");
            // Stored as Euler angles, which the three-argument InstantiateFlockAgent rebuilds.
            SaveSystem.AddObjectToSaveable(agents[_index].transform.rotation.eulerAngles, AgentName + _index + "_Rotation");
        }
    }

    public void LoadFlock()
    {
        int _agentNb = SaveSystem.GetSaveable<int>($"AgentsNb_{gameObject.name}");
        // Loaded agents are appended to any already in the list.
        for (int _index = 0; _index < _agentNb; _index++)
        {
            float _health = SaveSystem.GetSaveable<float>(AgentName + _index + "_Health");
            float _healthMax = SaveSystem.GetSaveable<float>(AgentName + _index + "_HealthMax");
            Vector3 _position = SaveSystem.GetSaveable<Vector3>(AgentName + _index + "_Position");
            Vector3 _rotation = SaveSystem.GetSaveable<Vector3>(AgentName + _index + "_Rotation");
            FlockAgent _newFlockAgent = InstantiateFlockAgent(AgentGo, _position, _rotation);
            // Overrides the health set in Awake, including any faction buff, with the saved
            // values, once the unit has started: its Start multiplies its health by the upgrades,
            // which the saved values already hold. A worker takes the saved health, and its
            // maximum from it at Start.
            if (_newFlockAgent.GetComponent<WorkerAI>()) _newFlockAgent.GetComponent<WorkerAI>().Health = _health;
            else StartCoroutine(InitializeHealth(_newFlockAgent.GetComponent<EntityAI>(), _health, _healthMax));
        }
    }

    private IEnumerator InitializeHealth(EntityAI _agent, float _health, float _healthMax)
    {
        yield return null;
        _agent.InitializeHealth(_health, _healthMax);
    }

    private void SetFactionStats()
    {
        if (IsAllyFlock)
        {
            // Only ally flocks take the faction speed buff, and it runs before the squared speed
            // is computed.
            MaxSpeed *= GameManager.Instance.FactionStats.UnitSpeed;
        }
    }

    public FlockAgent InstantiateFlockAgent(GameObject _agentPrefab, Vector3 _position)
    {
        FlockAgent newFlockAgent = Instantiate(_agentPrefab, _position, quaternion.identity, transform)
            .GetComponent<FlockAgent>();
        newFlockAgent.name = $"{AgentName} {++agentIndex}";
        // Initialized and listed at once, so the next Update steers it.
        newFlockAgent.Initialize(this);

        agents.Add(newFlockAgent);
        return newFlockAgent;
    }

    public FlockAgent InstantiateFlockAgent(GameObject _agentPrefab, Vector3 _position, Vector3 _rotation)
    {
        FlockAgent newFlockAgent = Instantiate(_agentPrefab, _position, Quaternion.Euler(_rotation), transform)
            .GetComponent<FlockAgent>();
        newFlockAgent.name = $"{AgentName} {++agentIndex}";
        newFlockAgent.Initialize(this);

        agents.Add(newFlockAgent);
        return newFlockAgent;
    }

    private void InitializeFlock()
    {
        // pre-calculate squared distances
        squareMaxSpeed = MaxSpeed * MaxSpeed;
    }


    private void Update()
    {
        // Agent i recomputes when i % 5 equals countFrame % 5. With 12 agents and countFrame 7,
        // agents 2 and 7 update.
        countFrame++;
        // Loop for each agent in the flock
        for (int i = 0; i < agents.Count; i++)
        {
            // Improve performance by spreading agent calculation across multiple frames (1/5).
            if (i % 5 == countFrame % 5)
            {
                FlockAgent _currentAgent = agents[i];
                // A fresh list is built per computed agent.
                List<FlockAgent> _nearbyAgents = GetNearbyAgents(_currentAgent);

                Vector3 _move = Behavior.CalculateMove(_currentAgent, _nearbyAgents, this);
                // DriveFactor applies before the speed clamp.
                _move *= DriveFactor;

                // Compares squared lengths. With MaxSpeed 5, a move of length 10 is rescaled to
                // length 5.
                if (_move.sqrMagnitude > squareMaxSpeed)
                {
                    _move = _move.normalized * MaxSpeed;
                }

                _currentAgent.SetVelocity(_move);
            }
        }

        // Runs for every agent each frame, reusing velocities set on earlier frames.
        foreach (FlockAgent _agent in agents)
        {
            _agent.FlockMove();
        }
    }

    /// <summary>
    /// Returns a list of all friend/enemy agents around the current agent. 
    /// </summary>
    /// <param name="_agent">Parameter defining the agent.</param>
    /// <returns>List of all nearby agents</returns>
    private List<FlockAgent> GetNearbyAgents(FlockAgent _agent)
    {
        List<FlockAgent> nearbyAgents = new List<FlockAgent>();

        // Scans all units of both sides, including other flocks', skipping only the agent itself.
        foreach (Transform _flockAgent in UnitSelection.Instance.UnitAllyList)
        {
            if (_flockAgent != _agent.transform)
            {
                float distance = Vector3.Distance(_agent.transform.position, _flockAgent.transform.position);
                // The extra 10 gathers a wider set than NeighborRadius, and behaviors filter it
                // further.
                if (distance < NeighborRadius + 10)
                {
                    // A listed unit without a FlockAgent adds null, which AvoidanceBehavior skips.
                    nearbyAgents.Add(_flockAgent.GetComponent<FlockAgent>());
                }
            }
        }
        
        foreach (Transform _flockAgent in UnitSelection.Instance.UnitEnemyList)
        {
            if (_flockAgent != _agent.transform)
            {
                float distance = Vector3.Distance(_agent.transform.position, _flockAgent.transform.position);
                if (distance < NeighborRadius + 10)
                {
                    nearbyAgents.Add(_flockAgent.GetComponent<FlockAgent>());
                }
            }
        }
        
        return nearbyAgents;
    }
}

using UnityEngine;

public class FlockTemp : MonoBehaviour
{
    public Flock Flock;
    public GameObject Agent;
    /// <summary>
    /// The agents spawn on a ring around the origin and are left to separate through avoidance
    /// (agents on one point have no way apart, and one at the origin would not start halted).
    /// </summary>
    public int Nb; // The number of agents

    void Start()
    {
        for (int i = 0; i < Nb; i++)
        {
            Flock.InstantiateFlockAgent(Agent, Quaternion.Euler(0, 360f * i / Nb, 0) * Vector3.forward * 2);
        }
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(1))
        {
            return;
        }
        
        // Only hits on layer 14 count as move orders.
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit _hit, Mathf.Infinity, 1 << 14))
        {
            return;
        }

        foreach (FlockAgent _agent in Flock.agents)
        {
            _agent.IsStopped = false;
            // A right click sends every agent in the flock to the same point.
            _agent.SetDestination(_hit.point, false);
        }
    }
}

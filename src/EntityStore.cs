/*
 * Steers a navigation agent toward given points: SetStorePos also records the point, while
 * SetDestination only redirects the agent.
 */
using UnityEngine;
using UnityEngine.AI;

public class EntityStore : MonoBehaviour
{
    /// <summary>
    /// Last point given to SetStorePos; written only there.
    /// </summary>
    private Vector3 storePos;
    [SerializeField] private NavMeshAgent agent;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetStorePos(Vector3 _pos)
    {
        storePos = _pos;
        agent.SetDestination(storePos);
    }

    public void SetDestination(Vector3 _pos)
    {
        agent.SetDestination(_pos);
    }

}

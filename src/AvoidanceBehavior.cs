/*
 * Steers an agent away from nearby agents whose Priority is at least its own, on the horizontal
 * plane only. Each counted neighbour adds the offset from it to the agent. The sum is averaged,
 * then eased through SmoothDamp.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Flock/Behavior/Avoidance")]
    
public class AvoidanceBehavior : FlockBehavior
{
    [SerializeField] private float AgentSmoothTime;
    /// <summary>
    /// SmoothDamp velocity kept on the asset, so every agent using this asset shares it.
    /// </summary>
    private Vector3 currentVelocity;
    
    public override Vector3 CalculateMove(FlockAgent _agent, List<FlockAgent> _context, Flock _flock)
    {
        if (_context.Count == 0 || _agent.IsStun)
        {
            return Vector3.zero;
        }

        Vector3 _avoidanceMove = Vector3.zero;
        int _nAvoid = 0;
        
        foreach (FlockAgent _item in _context)
        {
            // Lower-priority neighbours never push this agent, while equal priorities push each
            // other.
            if (_item == null || _item.Priority < _agent.Priority)
            {
                continue;
            }

            Vector3 _neighborPosition = _item.transform.position;

            // A neighbour counts only if the linecast toward it hits some collider nearer than the
            // flock's NeighborRadius. With no hit, the neighbour is skipped.
            if (!Physics.Linecast(_agent.transform.position, _neighborPosition, out RaycastHit _hit) ||
                !(_hit.distance < _flock.NeighborRadius))
            {
                continue;
            }

            _nAvoid++;
            // Y is zeroed. For example, agent (0,0,0) and neighbour (1,5,2) give (-1,0,-2).
            _avoidanceMove += new Vector3(_agent.transform.position.x - _neighborPosition.x, 0, _agent.transform.position.z - _neighborPosition.z);
        }

        if (_nAvoid > 0)
        {
            _avoidanceMove /= _nAvoid;
        }
        
        if (_avoidanceMove != Vector3.zero)
        {
            // Easing starts from zero, so only a fraction of the averaged push is returned.
            _avoidanceMove = Vector3.SmoothDamp(Vector3.zero, _avoidanceMove, ref currentVelocity, AgentSmoothTime);
        }
        
        return _avoidanceMove;

    }
}

/*
 * Steers an agent toward its Destination, halting it near arrival or while attacking. It aims at
 * the next navmesh path corner when there are at least two.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Flock/Behavior/Destination")]
public class DestinationBehavior : FlockBehavior
{
    public override Vector3 CalculateMove(FlockAgent _agent, List<FlockAgent> _context, Flock _flock)
    {
        // A zero Destination means none, so the world origin can't be a target.
        if (_agent.Destination == Vector3.zero)
        {
            return Vector3.zero;
        }

        // The arrival radius is twice the entity radius times timeScale. A radius of 0.5 at scale
        // 1 stops within 1.
        if (Vector3.Distance(_agent.Destination, _agent.transform.position) <
            _agent.GetComponent<ISize>().GetEntityRadius() * Time.timeScale * 2 || _agent.IsAttacking)
        {
            _agent.StopMove(false, false);

            return Vector3.zero;
        }


        _agent.IsStopped = false;
        Vector3 _dir;
        if (_agent.GetNavmeshPathCornerLength() >= 2)
        {
            _dir = _agent.GetNavmeshPathCorner() - _agent.transform.position;
            _agent.FlockRotate(_dir);

            return _dir;
        }

        _dir = _agent.Destination - _agent.transform.position;
        _agent.FlockRotate(_dir);

        // Unnormalized, so Flock scales and clamps it.
        return _dir;

    }
}

/*
 * Steering asset base: CalculateMove returns one agent's desired move.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class FlockBehavior : ScriptableObject
{
   public abstract Vector3 CalculateMove(FlockAgent _agent, List<FlockAgent> _context, Flock _flock);
}

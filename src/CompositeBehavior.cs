/*
 * Adds the moves of several behaviors, each scaled by its weight and capped at that weight's
 * length.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Flock/Behavior/Composite")]
public class CompositeBehavior : FlockBehavior
{
    [SerializeField] private FlockBehavior[] Behaviors;
    [SerializeField] private float[] Weights;
    public override Vector3 CalculateMove(FlockAgent _agent, List<FlockAgent> _context, Flock _flock)
    {
        Vector3 move = Vector3.zero;

        for (int i = 0; i < Behaviors.Length; i++)
        {
            // Weights is read by the same index, so it needs at least as many entries as
            // Behaviors.
            Vector3 partialMove = Behaviors[i].CalculateMove(_agent, _context, _flock) * Weights[i];

            if (partialMove != Vector3.zero)
            {
                
                // If has more magnitude than the weight allows
                if (partialMove.sqrMagnitude > Weights[i] * Weights[i])
                {
                    // With weight 2 and a part of (3,0,4), whose length is 5, normalizing and
                    // rescaling gives (1.2,0,1.6).
                    partialMove.Normalize();
                    partialMove *= Weights[i];
                }
                move += partialMove;
            }
        }

        return move;
    }
}

/*
 * Forwards three parameterless public calls to the EntityAI found on this object or a parent; that
 * reference is cached once in Start.
 */
using UnityEngine;

public class AnimatorEventHelper : MonoBehaviour
{
    private EntityAI entityAI;

    private void Start()
    {
        entityAI = GetComponentInParent<EntityAI>();    
    }


    public void Shoot()
    {
        entityAI.ProjectileLaunch();
    }
    
    public void FinishShoot()
    {
        entityAI.FinishShoot();
    }

    public void DesactivateFuzzle()
    {
        entityAI.DisableFuzzle();
    }
}

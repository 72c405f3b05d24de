/*
 * Each defense has a trigger sphere that decides which enemies it can see. Entering or staying in
 * the sphere adds an enemy only if a ray from the sphere's center hits that same enemy first and
 * the enemy is not dead. The link goes both ways: the defense records the enemy as a target, and
 * the enemy records the defense. Leaving the sphere removes both links.
 */
using UnityEngine;

public class TargetDetection : MonoBehaviour
{
    [SerializeField] private Defense defense;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemies"))
        {
            RaycastHit hit;
            Vector3 pos = new Vector3(other.transform.position.x - transform.position.x, other.transform.position.y - transform.position.y,
                    other.transform.position.z - transform.position.z);
            // The ray only tests the layers set in this mask, so objects on other layers neither
            // block nor count as a hit.
            LayerMask mask = 0b0100101000000000;
            if (Physics.Raycast(transform.position, pos, out hit, Mathf.Infinity, mask))
            {
                if (hit.transform.CompareTag("Enemies"))
                {
                    // Another enemy, or any other object on the mask's layers, in front of this
                    // one means it is not added.
                    if (hit.transform == other.transform && other.gameObject.GetComponent<EnemiesEntity>().GetState() != EnemiesEntity.EnemyState.Dead)
                    {
                        defense.AddTarget(other.gameObject);
                        other.gameObject.GetComponent<EnemiesEntity>().AddIsTarget(defense.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// This repeats the check on each physics step, so an enemy that becomes blocked or dies inside
    /// the sphere is removed. If the ray hits nothing at all, both lists are left as they are.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemies"))
        {
            RaycastHit hit;
            Vector3 pos = new Vector3(other.transform.position.x - transform.position.x, other.transform.position.y - transform.position.y,
                    other.transform.position.z - transform.position.z);
            LayerMask mask = 0b0100101000000000;
            if (Physics.Raycast(transform.position, pos, out hit, Mathf.Infinity, mask))
            {
                if (hit.transform.CompareTag("Enemies"))
                {
                    if(hit.transform == other.transform && other.gameObject.GetComponent<EnemiesEntity>().GetState() != EnemiesEntity.EnemyState.Dead) 
                    { 
                        defense.AddTarget(other.gameObject);
                        other.gameObject.GetComponent<EnemiesEntity>().AddIsTarget(defense.gameObject);
                        // Return after adding so the removal below is skipped.
                        return;
                    }
                }
                // A wall, another enemy in front or a dead one: the enemy is dropped.
                defense.DeleteTarget(other.gameObject);
                other.gameObject.GetComponent<EnemiesEntity>().DeleteIsTarget(defense.gameObject);
            }
        }
    }

    /// <summary>
    /// Removal here is unconditional and does no raycast.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Enemies"))
        {
            defense.DeleteTarget(other.gameObject);
            other.gameObject.GetComponent<EnemiesEntity>().DeleteIsTarget(defense.gameObject);
        }
    }
    /// <summary>
    /// Needs a SphereCollider on the same object. The radius is in the collider's local units, so
    /// the object's scale changes the world size.
    /// </summary>
    public void SetRange(float range)
    {
        GetComponent<SphereCollider>().radius = range;
    }
}

/*
 * Feeds the owning enemy's target list from this trigger volume. A defense counts only if a
 * raycast toward it, limited to three layers, hits that same defense first and it is not dead. In
 * that case it is added to the enemy, and the enemy is registered on the defense. OnTriggerStay
 * repeats the check every physics step, removing defenses that become blocked or dead.
 * OnTriggerExit removes them without any check.
 */
using UnityEngine;

public class TargetRange : MonoBehaviour
{
    [SerializeField] private EnemiesEntity enemy;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Defenses"))
        {
            RaycastHit hit;
            // The direction is the offset from this object to the defense's pivot; the ray has
            // infinite length.
            Vector3 rayTarget = new Vector3(other.transform.position.x - transform.position.x, other.transform.position.y - transform.position.y, other.transform.position.z - transform.position.z);
            // Bits 11, 14 and 18 are set, so only colliders on those layers can stop the ray.
            LayerMask mask = (1 << 11) | (1 << 14) | (1 << 18);
            if (Physics.Raycast(transform.position, rayTarget, out hit, Mathf.Infinity, mask))
            {
                if (hit.transform.CompareTag("Defenses"))
                {
                    // The tag test alone would also pass for a different defense standing in
                    // front, so the hit must be this exact transform.
                    if (hit.transform == other.transform)
                    {
                        // Defenses in the Dead state are never added, even with a clear line.
                        if(other.gameObject.GetComponent<Defense>().GetState() != Defense.DefensesState.Dead)
                        {
                            enemy.AddTarget(other.gameObject);
                            other.gameObject.GetComponent<Defense>().AddIsTarget(enemy.gameObject);
                            // Returning here skips the removal below, which only OnTriggerStay
                            // has.
                            return;
                        }
                    }
                }
            }
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Defenses"))
        {
            RaycastHit hit;
            Vector3 rayTarget = new Vector3(other.transform.position.x - transform.position.x, other.transform.position.y - transform.position.y, other.transform.position.z - transform.position.z);
            LayerMask mask = (1 << 11) | (1 << 14) | (1 << 18);
            // If the ray hits nothing at all, the target lists are left as they are.
            if (Physics.Raycast(transform.position, rayTarget, out hit, Mathf.Infinity, mask))
            {
                if (hit.transform.CompareTag("Defenses"))
                {
                    if (hit.transform == other.transform)
                    {
                        if (other.gameObject.GetComponent<Defense>().GetState() != Defense.DefensesState.Dead)
                        {
                            enemy.AddTarget(other.gameObject);
                            other.gameObject.GetComponent<Defense>().AddIsTarget(enemy.gameObject);
                            return;
                        }
                    }
                }
                // Blocked, hidden behind another defense or dead: the defense is dropped.
                enemy.DeleteTarget(other.gameObject);
                other.gameObject.GetComponent<Defense>().DeleteIsTarget(enemy.gameObject);
            }
        }
    }
    /// <summary>
    /// Leaving the range removes the pair in both directions with no line-of-sight check.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Defenses"))
        {
            enemy.DeleteTarget(other.gameObject);
            other.gameObject.GetComponent<Defense>().DeleteIsTarget(enemy.gameObject);
        }
    }
}

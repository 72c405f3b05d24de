/*
 * Shows child[0] while a non-corridor structure overlaps this trigger and child[1] while a
 * corridor structure does.
 */
using UnityEngine;

public class LockPlaceActive : MonoBehaviour
{
    [SerializeField] private GameObject[] child;
    private bool collisionS;
    private bool collisionC;
    // Start is called before the first frame update
    void Start()
    {
        collisionS = false;
        collisionC = false;
    }

    private void FixedUpdate()
    {
        // Flags are cleared before each physics step and set again by OnTriggerStay, which runs
        // after FixedUpdate, so Update reads the overlaps of the latest step.
        collisionS = false;
        collisionC = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if(other.CompareTag("Structure") && !other.transform.parent.parent.GetComponent<Corridor>())
        {
            collisionS = true;
        }

        if (other.CompareTag("Structure") && other.transform.parent.parent.GetComponent<Corridor>())
        {
            collisionC = true;
        }
    }

    void Update()
    {
        child[0].SetActive(collisionS);
        child[1].SetActive(collisionC);
    }
}

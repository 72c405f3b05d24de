using UnityEngine;

public class RemoveCorridor : MonoBehaviour
{
    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        // The trigger lives for half a second of real time, so pausing or slowing the game doesn't
        // change how long it lasts.
        timer = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if (timer <= 0)
        {
            enabled = false;
        }
        else
        {
            timer -= Time.unscaledDeltaTime;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The whole corridor is destroyed through its grandparent, not just the collider.
        if(other.CompareTag("Structure") && other.transform.parent.parent.GetComponent<Corridor>())
        {
            Destroy(other.transform.parent.parent.gameObject);
        }
    }
}

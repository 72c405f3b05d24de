using UnityEngine;

public class RemoveStoneBlock : MonoBehaviour
{
    private float timer;
    // Start is called before the first frame update
    void Start()
    {
        timer = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        if(timer <= 0)
        {
            // Disabling stops only Update; trigger callbacks are not blocked by enabled in Unity.
            enabled = false;
        }
        else
        {
            timer -= Time.unscaledDeltaTime;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only objects carrying Block are removed; other colliders pass through untouched.
        if(other.gameObject.GetComponent<Block>())
        {
            Destroy(other.gameObject);
        }
    }
}

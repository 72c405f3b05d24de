using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds no behaviour; both Unity callbacks are empty.
/// </summary>
public class SeedTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}

using UnityEngine;

/// <summary>
/// Empty component with no Start or Update behaviour; attaching it changes nothing at runtime.
/// </summary>
public class GetSettingsFile : MonoBehaviour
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

using UnityEngine;

public class AlerteVariation : MonoBehaviour
{
    private Light alerteLight;

    private float variation;
    // Start is called before the first frame update
    void Start()
    {
        alerteLight = GetComponent<Light>();
        variation = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Intensity swings between 0 and 0.1 and starts at 0; with a factor of 12 one cycle lasts
        // about 0.52 seconds.
        alerteLight.intensity = - (Mathf.Cos(variation*12)/20)+ 0.05f;
        // Unscaled time keeps the light pulsing even while the game is paused or time is slowed.
        variation += Time.unscaledDeltaTime;
    }
}

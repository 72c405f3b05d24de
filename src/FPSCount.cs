/*
 * Once a second, shows the rate of the current frame, one divided by its deltaTime, in the
 * attached TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class FPSCount : MonoBehaviour
{
    int avgFrameRate;
    float current;
    float timer;

    private void Start()
    {
        timer = 1;
    }

    public void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            timer = 1;

            gameObject.GetComponent<TextMeshProUGUI>().text = "FPS : " + (1 / Time.deltaTime).ToString();
        }
    }
}

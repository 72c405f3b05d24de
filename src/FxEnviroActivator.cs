/*
 * Toggles each listed effect object on and off at random intervals, off for 10 to 25 seconds and
 * then on for 3 to 7 seconds, with each object on its own timers.
 */
using UnityEngine;

public class FxEnviroActivator : MonoBehaviour
{
    [SerializeField] private GameObject[] objs;
    /// <summary>
    /// Parallel to objs by index and sized in Start, so objs must not change length afterwards.
    /// </summary>
    private float[] waitingTimers;
    private float[] activeTimers;

    // Start is called before the first frame update
    void Start()
    {
        waitingTimers = new float[objs.Length];
        activeTimers = new float[objs.Length];
        for(int i = 0; i < objs.Length; ++i)
        {
            waitingTimers[i] = Random.Range(10f, 25f);
            activeTimers[i] = Random.Range(3f, 7f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        for(int i = 0; i < objs.Length; ++i)
        {
            if (objs[i].activeSelf)
            {
                if (activeTimers[i] > 0)
                {
                    activeTimers[i] -= Time.deltaTime;
                }
                else
                {
                    // The timer for the phase that just ended is redrawn here and any overshoot
                    // below zero is dropped; the switch happens on the frame after the countdown
                    // crosses zero.
                    activeTimers[i] = Random.Range(3f, 7f);
                    objs[i].SetActive(false);
                }
            }
            else
            {
                if(waitingTimers[i] > 0)
                {
                    waitingTimers[i] -= Time.deltaTime;
                }
                else
                {
                    waitingTimers[i] = Random.Range(10f, 25f);
                    objs[i].SetActive(true);
                }
            }
        }
    }
}

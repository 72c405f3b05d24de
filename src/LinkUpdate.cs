/*
 * Turns a pair of particle effects on or off from a single fill amount.
 */
using TMPro;
using UnityEngine;

public class LinkUpdate : MonoBehaviour
{
    [SerializeField] private ParticleSystem p1;
    [SerializeField] private ParticleSystem p2;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetFX(float amount)
    {
        if (amount > 0.01f)
        {
            // Playing only when p1 is stopped keeps repeated calls above 0.01 from restarting both
            // effects.
            if (!p1.isPlaying)
            {
                p1.Play();
                p2.Play();
            }
        }
        else
        {
            p1.Stop();
            p2.Stop();
        }
    }
}

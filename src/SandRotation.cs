/*
 * Resets the object's rotation to zero at start. Like Block, it turns on one randomly drawn ground
 * piece and the fog piece at the same index, and turns the rest off.
 */
using UnityEngine;

public class SandRotation : MonoBehaviour
{
    [SerializeField]
    private GameObject[] ground;

    [SerializeField]
    private GameObject[] groundFog;

    private void Start()
    {
        transform.eulerAngles = Vector3.zero;

        if (ground.Length != 0)
        {
            int rng = Random.Range(0, ground.Length);

            for (int i = 0; i < ground.Length; i++)
            {
                if (rng == i)
                {
                    ground[i].SetActive(true);
                    groundFog[i].SetActive(true);
                }
                else
                {
                    ground[i].SetActive(false);
                    groundFog[i].SetActive(false);
                }
            }
        }
    }
}

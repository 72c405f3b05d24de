/*
 * Lets other code destroy this component's GameObject.
 */
using UnityEngine;

public class FeedbackDestroyed : MonoBehaviour
{
    public void DestroyGO() => Destroy(gameObject);
}

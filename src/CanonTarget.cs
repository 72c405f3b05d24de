using UnityEngine;

/// <summary>
/// The turret head of a trap: it turns, a little each frame, toward the position it was last
/// given, and back to its rest direction when given Vector3.zero.
/// </summary>
public class CanonTarget : MonoBehaviour
{
    [SerializeField] private float turnSpeed = 10f;

    private Vector3 restForward;
    private Vector3 targetPosition;

    private void Start()
    {
        restForward = transform.forward;
    }

    private void Update()
    {
        // The head only turns around the vertical axis.
        Vector3 direction = targetPosition == Vector3.zero
            ? restForward
            : new Vector3(targetPosition.x - transform.position.x, 0, targetPosition.z - transform.position.z);
        if (direction.sqrMagnitude <= 0) return;

        Vector3 forward = Vector3.Lerp(transform.forward, direction.normalized, Mathf.Clamp01(Time.deltaTime * turnSpeed));
        // Opposite directions can lerp through zero: the head then snaps to the new direction.
        transform.forward = forward.sqrMagnitude > 0.0001f ? forward : direction;
    }

    public void TargetEnemies(Vector3 _targetPosition)
    {
        targetPosition = _targetPosition;
    }
}

using UnityEngine;

/// <summary>
/// Marks the root of a corridor, so placement checks (LockPlaceActive, RemoveCorridor) tell a
/// corridor from the other structures.
/// </summary>
public class Corridor : MonoBehaviour
{
}

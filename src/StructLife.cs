using UnityEngine;

/// <summary>
/// A room's current life (Structure.structLife); the room's max life is Structure.life.
/// </summary>
[System.Serializable]
public class StructLife
{
    [SerializeField] private float life;

    public float GetLife()
    {
        return life;
    }

    /// <summary>
    /// Never below 0.
    /// </summary>
    public void SetLife(float _life)
    {
        life = Mathf.Max(_life, 0);
    }
}

using System;

/// <summary>
/// One enemy of a split: the delay before it comes out, and its kind (stored as its number).
/// </summary>
[Serializable]
public class WaveEnemy
{
    public float Timer;
    public Enemies Name;
}

using System;
using System.Collections.Generic;

/// <summary>
/// One split of a wave: the delay before it, then its enemies in order.
/// </summary>
[Serializable]
public class WaveStep
{
    public float Timer;
    public List<WaveEnemy> Enemies = new List<WaveEnemy>();
}

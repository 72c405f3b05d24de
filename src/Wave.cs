using System;
using System.Collections.Generic;

/// <summary>
/// One wave: the countdown before it, then its splits one after the other.
/// </summary>
[Serializable]
public class Wave
{
    public float Timer;
    public List<WaveStep> Splits = new List<WaveStep>();
}

using System;
using System.Collections.Generic;

/// <summary>
/// A wave file of StreamingAssets/Waves, as JsonUtility reads and writes it.
/// </summary>
[Serializable]
public class WaveDatabase
{
    public List<Wave> Waves = new List<Wave>();
}

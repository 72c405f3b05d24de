using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The same waves as an asset, for the wave editor.
/// </summary>
public class WaveDatabaseScriptable : ScriptableObject
{
    public List<Wave> Waves = new List<Wave>();
}

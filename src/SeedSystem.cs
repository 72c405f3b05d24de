using UnityEngine;

/// <summary>
/// Seeds UnityEngine.Random, so that a map generated from the same seed is the same map.
/// </summary>
public static class SeedSystem
{
    public static void SetSeed(int seed)
    {
        Random.InitState(seed);
    }

    /// <summary>
    /// A seed from the clock, for a map never seen before.
    /// </summary>
    public static void GenerateRandomSeed()
    {
        SetSeed((int)System.DateTime.Now.Ticks);
    }
}

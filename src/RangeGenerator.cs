using System;
using UnityEngine;

/// <summary>
/// Where along x a generator may place objects, how many at most, and the gap between them.
/// </summary>
[Serializable]
public class RangeGenerator
{
    public float MinSpawnRange;
    public float MaxSpawnRange;
    public int MaxSpawnCount;
    public float MinGap;
    public float MaxGap;

    /// <summary>
    /// A count from 1 to MaxSpawnCount.
    /// </summary>
    public int RandomSpawnCount()
    {
        return UnityEngine.Random.Range(1, MaxSpawnCount + 1);
    }

    public float RandomGap()
    {
        return UnityEngine.Random.Range(MinGap, MaxGap);
    }
}

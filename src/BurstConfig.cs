using System;

/// <summary>
/// A burst of darts: how many are thrown at once, spread evenly over burstRange degrees.
/// </summary>
[Serializable]
public class BurstConfig
{
    public int burstSize;

    public float burstRange;
}

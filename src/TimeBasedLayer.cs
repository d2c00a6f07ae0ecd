using System;

/// <summary>
/// A song layer that starts once the fraction of level time left drops below timeToPlay.
/// </summary>
[Serializable]
public class TimeBasedLayer
{
    public float timeToPlay;

    public int layerToPlay;
}

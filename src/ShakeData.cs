using System;

/// <summary>
/// A camera shake: it lasts duration seconds and every frequency seconds picks a new offset of
/// intensity units in a random direction.
/// </summary>
[Serializable]
public class ShakeData
{
    public float duration;

    public float frequency;

    public float intensity;
}

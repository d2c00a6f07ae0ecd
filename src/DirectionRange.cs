using System;
using UnityEngine;

/// <summary>
/// A direction and the angle in degrees around it that counts as the same direction.
/// </summary>
[Serializable]
public class DirectionRange
{
    public Vector2 direction;

    public float rangeDegrees;
}

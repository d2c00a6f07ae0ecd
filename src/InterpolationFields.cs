using System;
using UnityEngine;

/// <summary>
/// Moves movementTarget to the point offset in target's space over interpolationSpeed seconds.
/// </summary>
[Serializable]
public class InterpolationFields
{
    public Vector3 offset;

    public Transform movementTarget;

    public Transform target;

    public float interpolationSpeed;
}

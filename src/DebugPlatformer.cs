/*
 * Declares an empty sealed MonoBehaviour with no fields or methods.
 */
using UnityEngine;

public sealed class DebugPlatformer : MonoBehaviour
{
}

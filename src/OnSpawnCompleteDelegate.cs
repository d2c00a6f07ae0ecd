using UnityEngine;

/// <summary>
/// Raised when a spawn node has spawned an object.
/// </summary>
public delegate void OnSpawnCompleteDelegate(GameObject spawned, SpawnNode node);

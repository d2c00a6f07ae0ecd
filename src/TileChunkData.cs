using System;
using UnityEngine;

/// <summary>
/// A chunk of tiles: parent is active only while the renderers' horizontal extent overlaps the
/// camera view.
/// </summary>
[Serializable]
public class TileChunkData
{
    public Renderer[] renderers;

    public GameObject parent;
}

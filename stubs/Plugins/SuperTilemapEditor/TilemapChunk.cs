// Stand-in for the Super Tilemap Editor plug-in (CreativeSpore.SuperTilemapEditor): the component
// on each built piece of a tilemap (its mesh and colliders). Found by type only.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>A built piece of a tilemap; the code only looks for its presence on a collider's object.</summary>
    public class TilemapChunk : MonoBehaviour
    {
    }
}

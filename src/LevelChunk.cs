/*
 * Holds a chunk's tilemaps and a linked transition chunk, hiding every tilemap when enabled.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;

public class LevelChunk : MonoBehaviour
{
    [SerializeField]
    private Tilemap[] tileMaps;

    [SerializeField]
    private LevelChunk transitionChunk;

    public Tilemap[] Tilemaps
    {
        get
        {
            return tileMaps;
        }
    }

    public LevelChunk TransitionChunk
    {
        get
        {
            return transitionChunk;
        }
    }

    private void OnEnable()
    {
        // Only the tilemap objects are deactivated; the chunk itself stays active.
        foreach (var item in tileMaps)
        {
            item.gameObject.SetActive(false);
        }
    }
}

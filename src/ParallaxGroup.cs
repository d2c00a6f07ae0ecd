/*
 * Measures one parallax segment, either from its BoxCollider2D or from the union of its sprites'
 * bounds, and shapes the collider to match. Awake records the measured size as OriginalSize, which
 * ParallaxHelper uses to scale sprites to the camera view. GetBounds divides by LocalScale so
 * callers get an unscaled size.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider2D))]
public class ParallaxGroup : MonoBehaviour 
{
    [SerializeField]
    private bool useRendererBounds;
    [SerializeField]
    private bool customCollider;
    [SerializeField]
    private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    [SerializeField]
    private BoxCollider2D boxCollider;

    private Vector2 localScale = Vector2.one;
    private Vector2 originalSize = Vector2.one;

    public bool UseRendererBounds { get { return useRendererBounds;} }
    public bool CustomCollider { get { return customCollider; } }
    public List<SpriteRenderer> Sprites { get { return sprites; } }
    public BoxCollider2D BoxCollider { get { return boxCollider; } set { boxCollider = value; } }
    public Vector2 LocalScale 
    { 
        get 
        {
            return localScale; 
        }
        set { localScale = value; }

    }
    public Vector2 OriginalSize { get { return originalSize; } }

    void Awake()
    {
        // With renderer bounds the collider only holds a size, so it is switched off.
        if(useRendererBounds)
            boxCollider.enabled = false;

        Bounds bounds = GetBounds();
        // Read once here; later changes to sprites or scale do not update it.
        originalSize = new Vector2(bounds.size.x, bounds.size.y);
    }

    public Bounds GetBounds()
    {
        Bounds bounds = boxCollider.bounds;

        if(useRendererBounds)
        {
            // The union starts at the first sprite, since the disabled collider's bounds is an empty
            // box at the origin.
            for(int i = 0; i < sprites.Count; i++)
            {
                if(i == 0)
                    bounds = sprites[i].bounds;
                else
                    bounds.Encapsulate(sprites[i].bounds);
            }
            // Dividing by LocalScale undoes scaling: a group 20 units wide at LocalScale.x 2
            // reports 10.
            bounds.size = new Vector2(bounds.size.x * (1f / localScale.x), bounds.size.y * (1f / localScale.y));
        }
        else
        {
            bounds.size = new Vector2(boxCollider.bounds.size.x * (1f / localScale.x), boxCollider.bounds.size.y * (1f / localScale.y));
        }

        return bounds;
    }

    /// <summary>
    /// A custom collider keeps its size. In every case the offset becomes half the size, so the box
    /// spans from the transform's origin to its size in local space, with its lower-left corner at
    /// the pivot.
    /// </summary>
    public void SetBounds(float xSize, float ySize)
    {
        if(!customCollider)
        {
            if(!useRendererBounds)
                boxCollider.size = new Vector2(xSize, ySize);
            else
                boxCollider.size = GetBounds().size;
        }

        boxCollider.offset = new Vector2(boxCollider.size.x / 2f, boxCollider.size.y / 2f);
    }
}

/*
 * Destroys every destructible object overlapping a box collider's bounds when DestroyAll is
 * called.
 */
using UnityEngine;

public class DestroyAllInTrigger : MonoBehaviour
{
    [SerializeField]
    private BoxCollider2D currentCollider;

    /// <summary>
    /// Reused hit buffer; a call handles at most ten hits and ignores any beyond that.
    /// </summary>
    private RaycastHit2D[] colliderCache = new RaycastHit2D[10];

    #region Public Functions

    public void DestroyAll()
    {
        int collisions = Physics2D.BoxCastNonAlloc(currentCollider.bounds.center, currentCollider.bounds.size, 0.0f, Vector2.up, colliderCache, 0.01f);
        for (int i = 0; i < collisions; i++)
        {
            var destructible = colliderCache[i].collider.GetComponent<IDestructible>();
            if(destructible != null)
            {
                destructible.Destroy();
            }
        }
    }

    #endregion
}

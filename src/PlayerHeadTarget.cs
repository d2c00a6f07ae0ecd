/*
 * Pooled marker object that records the pool it was bound to; its Reset does nothing.
 */
using UnityEngine;

public class PlayerHeadTarget : MonoBehaviour, IPoolable
{
    private Pool ownerPool;

    public Pool Pool { get { return ownerPool; } set { ownerPool = value; } }

    public void Bind(Pool pool)
    {
        Pool = pool;
    }

    #region IPoolable requirement
    public virtual void Reset()
    {
    }
    #endregion
}

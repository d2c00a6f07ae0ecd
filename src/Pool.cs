using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recycles the instances of one prefab. Request hands out an idle instance, or a new one when none
/// is idle, and activates it; Return resets and deactivates it and keeps it for the next request.
/// </summary>
public class Pool
{
    #region Fields

    /// <summary>
    /// Resources path of the prefab.
    /// </summary>
    private readonly string resourcePath;

    /// <summary>
    /// The prefab, loaded when the first instance is needed.
    /// </summary>
    private GameObject prefab;

    /// <summary>
    /// Returned or pre-created instances waiting to be handed out. Handed-out instances are not
    /// tracked.
    /// </summary>
    private readonly List<GameObject> idleObjects = new List<GameObject>();

    #endregion

    #region Constructors

    /// <summary>
    /// Creates an empty pool; nothing is loaded until an instance is needed.
    /// </summary>
    /// <param name="resourcePath">Resources path of the prefab.</param>
    public Pool(string resourcePath)
    {
        this.resourcePath = resourcePath;
    }

    #endregion

    #region Properties

    private GameObject Prefab
    {
        get
        {
            if (prefab == null)
            {
                prefab = Resources.Load(resourcePath, typeof(GameObject)) as GameObject;
            }

            return prefab;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Hands out an active instance. With reset, a reused instance gets the prefab's local rotation
    /// and scale back and a resting rigidbody.
    /// </summary>
    public GameObject Request(bool reset)
    {
        GameObject pooledObject = TakeIdleObject();

        if (pooledObject == null)
        {
            pooledObject = Object.Instantiate(Prefab) as GameObject;
            BindObject(pooledObject);
        }
        else if (reset)
        {
            ResetObject(pooledObject);
        }

        pooledObject.SetActive(true);
        return pooledObject;
    }

    /// <summary>
    /// Hands out an active instance placed at the given position and rotation before it is
    /// activated.
    /// </summary>
    public GameObject Request(Vector3 position, Quaternion rotation, bool reset)
    {
        GameObject pooledObject = TakeIdleObject();

        if (pooledObject == null)
        {
            pooledObject = Object.Instantiate(Prefab, position, rotation) as GameObject;
            BindObject(pooledObject);
        }
        else
        {
            if (reset)
            {
                ResetObject(pooledObject);
            }

            pooledObject.transform.position = position;
            pooledObject.transform.rotation = rotation;
        }

        pooledObject.SetActive(true);
        return pooledObject;
    }

    /// <summary>
    /// Takes an instance back: resets its poolable components, then deactivates and keeps it. An
    /// instance already idle or already destroyed is ignored, so nothing is reset twice. Resetting
    /// here rather than on reuse releases references while they are still current (a controller
    /// lets go of its own pawn, not of one that has since gone to another controller).
    /// </summary>
    public void Return(GameObject pooledObject)
    {
        if (pooledObject == null || idleObjects.Contains(pooledObject))
        {
            return;
        }

        foreach (IPoolable poolable in pooledObject.GetComponents<IPoolable>())
        {
            poolable.Reset();
        }

        pooledObject.SetActive(false);
        idleObjects.Add(pooledObject);
    }

    /// <summary>
    /// Creates count inactive instances ahead of use.
    /// </summary>
    public void AddObjects(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject pooledObject = Object.Instantiate(Prefab) as GameObject;
            BindObject(pooledObject);
            pooledObject.SetActive(false);
            idleObjects.Add(pooledObject);
        }
    }

    /// <summary>
    /// Destroys the idle instances. Handed-out instances are left alone.
    /// </summary>
    public void RemoveObjects()
    {
        foreach (GameObject pooledObject in idleObjects)
        {
            if (pooledObject != null)
            {
                Object.Destroy(pooledObject);
            }
        }

        idleObjects.Clear();
    }

    /// <summary>
    /// Removes and returns the last idle instance still alive, or null.
    /// </summary>
    private GameObject TakeIdleObject()
    {
        while (idleObjects.Count > 0)
        {
            int last = idleObjects.Count - 1;
            GameObject pooledObject = idleObjects[last];
            idleObjects.RemoveAt(last);

            if (pooledObject != null)
            {
                return pooledObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Binds the poolable components of a new instance's root to this pool.
    /// </summary>
    private void BindObject(GameObject pooledObject)
    {
        foreach (IPoolable poolable in pooledObject.GetComponents<IPoolable>())
        {
            poolable.Bind(this);
        }
    }

    /// <summary>
    /// Restores the prefab's local rotation and scale and stops the rigidbody of a reused instance.
    /// </summary>
    private void ResetObject(GameObject pooledObject)
    {
        pooledObject.transform.localRotation = Prefab.transform.localRotation;
        pooledObject.transform.localScale = Prefab.transform.localScale;

        Rigidbody2D body = pooledObject.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            body.velocity = Vector2.zero;
        }
    }

    #endregion
}

/// <summary>
/// A component of a pooled object. The pool binds it once when it creates the object and resets it
/// each time the object is returned.
/// </summary>
public interface IPoolable
{
    /// <summary>
    /// The pool the object came from; null for an object placed in a scene.
    /// </summary>
    Pool Pool { get; set; }

    /// <summary>
    /// Called once, when the pool creates the object.
    /// </summary>
    void Bind(Pool pool);

    /// <summary>
    /// Called when the object is returned to its pool, before it is deactivated.
    /// </summary>
    void Reset();
}

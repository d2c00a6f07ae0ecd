/// <summary>
/// Raised when a pickup of type T is collected.
/// </summary>
public delegate void PickupDelegate<T>(T pickup);

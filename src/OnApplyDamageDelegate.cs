/// <summary>
/// Raised when a spike has damaged something.
/// </summary>
public delegate void OnApplyDamageDelegate();

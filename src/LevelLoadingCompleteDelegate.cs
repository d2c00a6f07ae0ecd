/// <summary>
/// Raised when a level, or its object pools, have finished loading.
/// </summary>
public delegate void LevelLoadingCompleteDelegate();

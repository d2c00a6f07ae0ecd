/// <summary>
/// Raised after the player camera has moved this frame.
/// </summary>
public delegate void CameraUpdateDelegate(PlayerCamera camera);

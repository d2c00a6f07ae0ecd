/// <summary>
/// A parallax layer stays Stationary until it starts following the camera.
/// </summary>
public enum eParallaxState
{
    Stationary = 0,
    Parallax
}

using UnityEngine;

/// <summary>
/// Simple component to destroy the game object the script is attached to when Awake is called.
/// </summary>
public class DestroyOnStartup : MonoBehaviour 
{
	private void Awake()
	{
		// Destroys the whole object, not just this component. Unity completes the destruction at
		// the end of the frame.
		Destroy(gameObject);
	}
}

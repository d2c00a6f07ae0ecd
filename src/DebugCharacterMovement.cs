using UnityEngine;

public class DebugCharacterMovement : MonoBehaviour {

	public float m_Speed = 10f;	

	void Start () {	}
	
	// Update is called once per frame
	void Update () {
		Vector3 position = transform.position;
		
		// Scaled by deltaTime, so m_Speed is world units per second along +x.
		position.x += m_Speed * Time.deltaTime;
		
		transform.position = position;
	}
}

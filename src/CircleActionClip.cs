/*
 * Moves the target around IdleTarget on an ellipse whose radius wobbles. Each frame it advances an
 * angle in degrees, which is multiplied by π/180 before the sine and cosine, until the angle
 * passes angleToThrow.
 */
using UnityEngine;

[CreateAssetMenu]
public class CircleActionClip : IdleActionClip {

	[SerializeField] Vector3 offset;	
	[SerializeField] float rotationSpeed = -45.0f;
	[SerializeField] float radius = 2.0f;
	[SerializeField] float wobbleDistance;
	[SerializeField] Vector2 circleScale = Vector2.one;
	[SerializeField] float startAngle = -45.0f;
	[SerializeField] float angleToThrow = 180.0f;
	[SerializeField] float wobbleSpeed = 1.0f;
	[SerializeField] float objectScale = 0.7f;
	
	float currentAngle = 0.0f;
	
	public override void UpdateAction(Transform target) {

		this.currentAngle += rotationSpeed * Time.deltaTime;

		// The radius oscillates by wobbleDistance around radius. For example, radius 2 and
		// wobbleDistance 0.5 give a radius from 1.5 to 2.5.
		float newRadius = radius + Mathf.Sin(currentAngle * wobbleSpeed) * wobbleDistance;

		Vector3 movement = new Vector3(Mathf.Cos(this.currentAngle * 0.017453292f) * this.circleScale.x,Mathf.Sin(this.currentAngle * 0.017453292f) * this.circleScale.y,0f) * newRadius;

		target.transform.position = this.IdleTarget.position + movement + offset;
		target.transform.localScale =  Vector3.one * this.objectScale;

	}

	public override void Reset() {
		this.currentAngle = this.startAngle;
	}

	public override bool IsComplete(Transform target) {
        
        // The direction decides the test because a negative speed makes the angle fall. For
        // example, startAngle 90, speed -45 and angleToThrow -90 finish just after 4 seconds.
        if (this.rotationSpeed < 0.0f) {
            return this.currentAngle < this.angleToThrow; 
        }

		return this.currentAngle > this.angleToThrow;

	}

}

using UnityEngine;
[CreateAssetMenu]
public class ThrowToActionClip : LaunchActionClip {

	[SerializeField] AnimationCurve objectScale;
	[SerializeField] Vector3 offset = Vector3.zero;
	[SerializeField] float interpolationSpeed = 1.0f;
	[Header("Control Point")]
	[SerializeField] float heightFromStart = 1.0f;
	[SerializeField] float percentBetweenX = 0.1f;
	
	Vector3 originalPosition = Vector3.zero;
	
	float currentTime = 0.0f;
	
	public override void UpdateAction(Transform target) {

		// The start is captured on the first frame of a run, before any time has passed, so a
		// start at x = 0 is kept like any other.
		if(currentTime == 0.0f) {
			originalPosition = target.transform.position;
		}

		currentTime += Time.deltaTime;

		float percentComplete = Mathf.Clamp01(currentTime / interpolationSpeed);

		// The control point is placed percentBetweenX along x toward the goal and heightFromStart
		// above the start, which gives the throw arc.
		Vector2 controlPoint = new Vector2(Mathf.Lerp(originalPosition.x,this.LaunchTarget.position.x + offset.x,percentBetweenX),originalPosition.y + heightFromStart);
		target.position = (Vector3)MathUtilities.PointOnBezier(originalPosition,controlPoint,this.LaunchTarget.position + offset,percentComplete);
		target.localScale =  Vector3.one * this.objectScale.Evaluate(percentComplete);

	}

	public override bool IsComplete(Transform target) {
		return Mathf.Clamp01(currentTime / interpolationSpeed) >= 1.0f;
	}

	public override void Reset() {
		this.currentTime = 0.0f;
		this.originalPosition = Vector3.zero;
	}


}

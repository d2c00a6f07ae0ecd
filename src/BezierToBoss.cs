using UnityEngine;

[CreateAssetMenu]
public class BezierToBoss : EntryActionClip {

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

		// This is a duration in seconds, not a speed. With a value of 2, 0.5 s gives 25% of the
		// path.
		float percentComplete = Mathf.Clamp01(currentTime / interpolationSpeed);

		// The control point sits percentBetweenX of the way toward the goal on x and
		// heightFromStart above the start, which makes the arc.
		Vector2 controlPoint = new Vector2(Mathf.Lerp(originalPosition.x,this.EntryTarget.position.x + offset.x,percentBetweenX),originalPosition.y + heightFromStart);
		target.position = (Vector3)MathUtilities.PointOnBezier(originalPosition,controlPoint,this.EntryTarget.position + offset,percentComplete);
		// The curve is sampled with t from 0 to 1 along the path.
		target.localScale = 1f * Vector3.one * this.objectScale.Evaluate(percentComplete);

	}

	public override bool IsComplete(Transform target) {
		return Mathf.Clamp01(currentTime / interpolationSpeed) >= 1.0f;
	}

	/// <summary>
	/// Clears the captured start, so the next run starts from wherever the target is.
	/// </summary>
	public override void Reset() {
		this.currentTime = 0.0f;
		this.originalPosition = Vector3.zero;
	}


}

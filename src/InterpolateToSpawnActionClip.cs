/*
 * Moves the target from its first-frame position to LaunchTarget plus offset over
 * interpolationSpeed seconds, on the masked axes, scaling it by objectScale sampled at the same
 * fraction.
 */
using UnityEngine;

[CreateAssetMenu]
public class InterpolateToSpawnActionClip : LaunchActionClip {

	[SerializeField] AnimationCurve objectScale;
	[SerializeField] Vector3 offset = Vector3.zero;
	[SerializeField] float interpolationSpeed = 1.0f;
	[SerializeField] Vector3 interpolationMask = Vector3.one;
	
	Vector3 originalPosition = Vector3.zero;
	
	float currentTime = 0.0f;
	
	public override void UpdateAction(Transform target) {

		// The start is captured on the first frame of a run, before any time has passed, so a
		// start at x = 0 is kept like any other.
		if(currentTime == 0.0f) {
			originalPosition = target.transform.position;
		}

		currentTime += Time.deltaTime;

		// The fraction is elapsed time over interpolationSpeed, clamped to 0..1. With 1.0 and 0.25
		// s gone it is 0.25, and it stays at 1 past the end.
		float percentComplete = Mathf.Clamp01(currentTime / interpolationSpeed);

		Vector3 position = Vector3.Lerp(originalPosition,this.LaunchTarget.position + offset,percentComplete);

		position = new Vector3(position.x * interpolationMask.x,position.y * interpolationMask.y,position.z * interpolationMask.z);
		// Each axis takes the lerped value weighted by its mask and the current position weighted
		// by the rest. A mask of 0 keeps that axis unmoved.
		position += new Vector3(target.position.x * (1f - interpolationMask.x),target.position.y * (1 - interpolationMask.y),target.position.z * (1f -interpolationMask.z));

		target.position = position;
		target.localScale =  Vector3.one * this.objectScale.Evaluate(percentComplete);

	}

	public override bool IsComplete(Transform target) {
		return currentTime >= interpolationSpeed;
	}

	public override void Reset() {
		this.currentTime = 0.0f;
		this.originalPosition = Vector3.zero;
	}

}

using System;
using UnityEngine;

/// <summary>
/// A collection of math utitilies, mostly for vectors and angles.
/// </summary>
public static class MathUtilities
{
	/// <summary>
	/// Converts a vector2 to a vector3.
	/// </summary>
	/// <returns>Converted vector3.</returns>
	/// <param name="source">Vector2.</param>
	public static Vector3 ToVector3(Vector2 source)
	{
		// z is set to 0.
		return new Vector3(source.x, source.y);
	}

	/// <summary>
	/// Converts a vector3 to a vector2.
	/// </summary>
	/// <param name="source">Vector3.</param>
	public static Vector2 ToVector2(this Vector3 source)
	{
		// z is dropped.
		return new Vector2(source.x, source.y);
	}

	/// <summary>
	/// Determines whether two vectors are similar based on dot product.
	/// </summary>
	/// <param name="left">Left.</param>
	/// <param name="right">Right.</param>
	/// <param name="radAngleEpsilon">Angle tolerance in radians.</param>
	public static bool VectorsSimilar(Vector2 left, Vector2 right, float radAngleEpsilon)
	{
		float dot = Vector2.Dot(left, right);
		// Comparing the dot product with a cosine matches the angle test only for unit vectors.
		// Epsilon 0.1 rad gives a threshold of about 0.995.
		return dot > Mathf.Cos(radAngleEpsilon);
	}

	/// <summary>
	/// Gets a point on the bezier.
	/// </summary>
	/// <returns>The on bezier.</returns>
	/// <param name="start">Start.</param>
	/// <param name="middle">Middle.</param>
	/// <param name="end">End.</param>
	/// <param name="delta">Delta.</param>
	public static Vector2 PointOnBezier(Vector2 start, Vector2 middle, Vector2 end, float delta)
	{
		// A quadratic Bezier built from nested lerps: start (0,0), middle (1,2), end (2,0) at
		// delta 0.5 gives (1,1). Vector2.Lerp clamps delta to [0,1].
		return Vector2.Lerp(Vector2.Lerp(start, middle, delta), Vector2.Lerp(middle, end, delta), delta);
	}
	
	/// <summary>
	/// Sawtooth the specified frequency and delta.
	/// </summary>
	/// <returns>The tooth.</returns>
	/// <param name="frequency">Frequency.</param>
	/// <param name="delta">Delta.</param>
	public static float SawTooth(float frequency, float delta)
	{
		// Triangle wave: frequency 2 and delta 0.125 give |2*0.25-1| = 0.5. For non-negative delta
		// it is 1 at whole cycles and 0 at half cycles.
		return Mathf.Abs(2 * ((delta * frequency) % 1) - 1);
	}
	
	/// <summary>
	/// Produces a bounce effect.
	/// </summary>
	/// <returns>The wave.</returns>
	/// <param name="frequency">Frequency.</param>
	/// <param name="delta">Delta.</param>
	public static float BounceWave(float frequency, float delta)
	{
		// The period is 1/frequency. At frequency 1 the result is 0 at delta 0 and 1 at delta 0.5.
		return Mathf.Abs(Mathf.Sin(delta * 0.5f * Mathf.PI * 2 * frequency));
	}
	
	/// <summary>
	/// Generic oscillator between 0 and 1. Use mulitplication by an alpha value
	/// to control the amplitude.
	/// </summary>
	/// <returns>The wave.</returns>
	/// <param name="frequency">Frequency.</param>
	/// <param name="delta">Delta.</param>
	public static float SineWave(float frequency, float delta)
	{
		// The -π/2 phase starts the wave at 0. At frequency 1 it peaks at 1 when delta is 0.5.
		return 0.5f * Mathf.Sin(delta * Mathf.PI * 2 * frequency - Mathf.PI * 0.5f) + 0.5f;
	}
	
	/// <summary>
	/// Determines if two values are closer to each other than the given range.
	/// </summary>
	/// <returns><c>true</c>, if value within range, <c>false</c> otherwise.</returns>
	/// <param name="left">Left.</param>
	/// <param name="right">Right.</param>
	/// <param name="range">Range.</param>
	public static bool Close(float left, float right, float range)
	{
		// The comparison is strict, so Close(1, 1.5, 0.5) is false.
		return Mathf.Abs(left - right) < range;
	}
}

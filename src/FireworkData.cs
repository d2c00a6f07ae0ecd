using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data which keeps track of the firework.
/// </summary>
public class FireworkData : MonoBehaviour, ICopyable {
	/// <summary>Time this firework has to fly.</summary>
	[SerializeField]
	private float flyTime = 1.0f;
	/// <summary>Initial force of the firework.</summary>
	[SerializeField]
	private Vector2 startForce = Vector2.up;
	/// <summary>The force with which the firework should exit.</summary>
	[SerializeField]
	private Vector2 endForce = Vector2.up;
	/// <summary>The maximum factor for randomizing.</summary>
	[SerializeField]
	private float maxRandomFactor = 1.5f;
	/// <summary>The minimum factor for randomizing.</summary>
	[SerializeField]
	private float minRandomFactor = 0.8f;
    [SerializeField]
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private string sortingLayer;

	/// <summary>Public access to the time this firework has to fly.</summary>
	public float FlyTime { get { return flyTime; } set { flyTime = value; } }
	/// <summary>Public access to the initial force of the firework.</summary>
	public Vector2 StartForce { get { return startForce; } set { startForce = value; } }
	/// <summary>Public access to the force which is applied to shoot the firework.</summary>
	public Vector2 EndForce { get { return endForce; } set { endForce = value; } }
	/// <summary>Public access to the minimum factor for randomizing.</summary>
	public float MinRandomFactor { get { return minRandomFactor; } set { minRandomFactor = value; } }
	/// <summary>Public access to the maximum factor for randomizing.</summary>
	public float MaxRandomFactor { get { return maxRandomFactor; } set { maxRandomFactor = value; } }

	/// <summary>
	/// Consumes the copy data.
	/// Sets data for this instance.
	/// </summary>
	void ICopyable.ConsumeCopyData (Dictionary<string, object> copyData)
	{
		// Each key must be present with exactly the boxed type stored by GetCopyData, or the cast
		// or lookup throws; a missing key also stops the later fields from being set.
		FlyTime = (float)copyData ["flyTime"];
		StartForce = (Vector2)copyData ["startForce"];
		EndForce = (Vector2)copyData ["endForce"];
		MaxRandomFactor = (float)copyData ["maxRandomFactor"];
		MinRandomFactor = (float)copyData ["minRandomFactor"];
        sortingLayer = (string)copyData["sortingLayer"];
        // The sorting layer is applied at once because it is only stored on the renderer, not read
        // back elsewhere.
        spriteRenderer.sortingLayerName = sortingLayer;
	}

	/// <summary>
	/// Gets the copy data.
	/// Retrieves data of this instance.
	/// </summary>
	Dictionary<string, object> ICopyable.GetCopyData ()
	{
		// The keys here must match those read in ConsumeCopyData; Add throws on a duplicate key.
		Dictionary<string, object> copyData = new Dictionary<string, object> ();
		copyData.Add ("flyTime", FlyTime);
		copyData.Add ("startForce", StartForce);
		copyData.Add ("endForce", EndForce);
		copyData.Add ("maxRandomFactor", MaxRandomFactor);
		copyData.Add ("minRandomFactor", MinRandomFactor);
        copyData.Add("sortingLayer", sortingLayer);

		return copyData;
	}
}

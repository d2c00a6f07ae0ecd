using UnityEngine;

public class Contact {

	#region Fields

    /// <summary>
    /// The position of the contact on screen.
    /// </summary>
    private Vector2 screenPosition = Vector2.zero;

    /// <summary>
    /// How far did the contact move this frame?
    /// </summary>
    private float directionMagnitude;

    /// <summary>
    /// How long has it been since the contact?
    /// </summary>
    private float lifetime;

    /// <summary>
    /// What was the direction of their input this frame?
    /// </summary>
    private Vector2 normalizedDirection = Vector2.zero;

    /// <summary>
    /// The ID of the contact.
    /// </summary>
    private int id;

    /// <summary>
    /// The start position of the contact.
    /// </summary>
    private Vector2 startPosition = Vector2.zero;

    /// <summary>
    /// What is the movement state of this contact?
    /// </summary>
    private eMoveState movementState = eMoveState.None;
    
    /// <summary>
    /// What is the phase of the contact?
    /// </summary>
    private TouchPhase phase = TouchPhase.Canceled;
	
	#endregion

	#region Functions

    /// <summary>
    /// Contact constructor.
    /// </summary>
    /// <param name="screenPosition">The position of the contact on screen.</param>
    /// <param name="deltaVector">What is the movement vector of the contact?</param>
    /// <param name="lifetime">How long has this contact been?</param>
    public Contact(Vector2 screenPosition, Vector2 deltaVector, int id, TouchPhase phase = TouchPhase.Began, float lifetime = 0)
    {
        Reset(screenPosition, deltaVector, id, phase, lifetime);
    }

    #region Properties

    /// <summary>
    /// Get the current magnitude of the contact based on the lifetime of the contact.
    /// </summary>
    public float LifetimeMagnitude
    {
        get
        {
            // This measures the total travel from the start point, not from the last frame, after
            // ContactInput normalizes it.
            return ContactInput.NormalizeScreenDelta(screenPosition - startPosition).magnitude;
        }
    }

    /// <summary>
    /// Get and set the screen position of the contact.
    /// </summary>
    public Vector2 ScreenPosition
    {
        get { return screenPosition; }
        set { screenPosition = value; }
    }

    /// <summary>
    /// Get the magnitude of the contact.
    /// </summary>
    public float DirectionMagnitude
    {
        get { return directionMagnitude; }
    }

    /// <summary>
    /// Get the normalized direction of the contact.
    /// </summary>
    public Vector2 NormalizedDirection
    {
        get { return normalizedDirection; }
    }

    /// <summary>
    /// Get and set the lifetime of the contact in seconds.
    /// </summary>
    public float Lifetime
    {
        get { return lifetime; }
        set { lifetime = value; }
    }

    /// <summary>
    /// Get and set the ID of the contact.
    /// </summary>
    public int ID
    {
        get { return id; }
        set { id = value; }
    }

    /// <summary>
    /// Get and set the phase of the contact.
    /// </summary>
    public TouchPhase Phase
    {
        get { return phase; }
        set { phase = value; }
    }

    /// <summary>
    /// Get and set the movement state of the contact.
    /// </summary>
    public eMoveState MovementState
    {
        get { return movementState; }
        set { movementState = value; }
    }

    #endregion

    /// <summary>
    /// Resets the contact manually and instantly.
    /// </summary>
    public void Reset(Vector2 screenPosition, Vector2 deltaVector, int id, TouchPhase phase = TouchPhase.Began, float lifetime = 0)
    {
        this.screenPosition = screenPosition;
        this.directionMagnitude = deltaVector.magnitude;
        // A zero delta gives a zero direction, not NaN.
        this.normalizedDirection = deltaVector.normalized;
        this.id = id;
        this.phase = phase;
        this.lifetime = lifetime;
        this.movementState = eMoveState.None;
        // The start is reset to the new position, so LifetimeMagnitude begins at 0 each time the
        // contact is reused.
        startPosition = this.screenPosition;
    }

    /// <summary>
    /// Sets the delta position of the contact.
    /// </summary>
    /// <param name="deltaPosition">The delta position of the contact.</param>
    public void SetDeltaPosition(Vector2 deltaPosition)
    {
        // The screen position and start point are left unchanged, so this only affects the
        // per-frame values.
        directionMagnitude = deltaPosition.magnitude;
        normalizedDirection = deltaPosition.normalized;
    }

    /// <summary>
    /// Print a debug of the contact.
    /// </summary>
    public override string ToString()
    {
        return "Contact, ScreenPosition: " + screenPosition + " DirectionMagnitude: " + directionMagnitude + " Direction: " + normalizedDirection + " ID: " + id + " Phase: " + phase.ToString() + " Lifetime: " + lifetime;
    }

    #endregion
}

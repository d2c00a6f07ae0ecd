/*
 * Turns pointer events into contact gestures: down, tap, hold, swipe and up. Each pointer id maps
 * to a reusable Contact. The pointer handlers update that Contact from the event, and Update ages
 * every unreleased contact each frame, so a hold is detected even while the finger stays still.
 * After every update, DetermineState turns phase, lifetime, travelled distance and MovementState
 * into flags. DispatchEvent then sends those flags to two InputGroups, whose on/off state lives in
 * a static table shared by every ContactInput.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ContactInput : MonoBehaviour,
                            IDragHandler,
                            IPointerUpHandler,
                            IPointerDownHandler,
                            IBeginDragHandler,
                            IEndDragHandler
{
    // Static for both inputs
    static bool[] groupActivationTable;
    /// <summary>
    /// Created lazily by GetInputGroup, one per group type; a null slot is skipped when events are
    /// sent.
    /// </summary>
    InputGroup[] groups = new InputGroup[2];

    [SerializeField]
    private ContactConfiguration config;

    /// <summary>
    /// Keyed by pointer id. Released contacts stay here with phase Ended and are reset on the next
    /// press with the same id.
    /// </summary>
    Dictionary<int, Contact> activeContacts = new Dictionary<int, Contact>();

    static ContactInput()
    {
        // Both groups start active.
        groupActivationTable = new bool[2];

        for(int i = 0; i < 2; i++)
        {
            groupActivationTable[i] = true;
        }
    }

    public ContactConfiguration Config { get { return config; } }

    /* Static Methods */
    #region Static Methods

    public static void SetInputGroupState(eInputGroupType type, bool active)
    {
        // The enum's hash code serves as the slot index, matching the casts of 0 and 1 in the
        // invoke methods.
        groupActivationTable[type.GetHashCode()] = active;
    }

    public static bool IsGroupActive(eInputGroupType type)
    {
        return groupActivationTable[type.GetHashCode()];
    }

    /// <summary>
    /// Divides by screen size so deltas become fractions of the screen: a 108-pixel move on a
    /// 1080-pixel-wide screen gives 0.1.
    /// </summary>
    public static Vector2 NormalizeScreenDelta(Vector2 screenDelta)
    {
        Vector2 normalizedDelta = new Vector2(screenDelta.x / Screen.width, screenDelta.y / Screen.height);
        return normalizedDelta;
    }

    #endregion

    static bool HasFlag(eContactStates currentState, eContactStates flag)
    {
        return (currentState & flag) == flag;
    }

    void Update() 
    {
        foreach (Contact contact in activeContacts.Values)
        {
            if (contact.Phase != TouchPhase.Ended)
            {
                // Update actions
                contact.Phase = TouchPhase.Moved;

                // Lifetime grows by frame time only here, so tap and hold timing depend on Update
                // running while the contact is down.
                contact.Lifetime += Time.deltaTime;
                eContactStates state = this.DetermineState(contact);
                this.DispatchEvent(state, contact);
            }
        }
    }

    public InputGroup GetInputGroup(eInputGroupType type)
    {
        if (groups[type.GetHashCode()] == null)
            groups[type.GetHashCode()] = new InputGroup();

        return groups[type.GetHashCode()];
    }

    /* Private Methods */
    #region Private Methods

    protected void DispatchEvent(eContactStates state, Contact contact)
    {
        // Down is matched by equality, so it is dispatched only when no other flag was set in the
        // same pass.
        if (state == eContactStates.Down)
        {
            this.InvokeOnContactDown(contact);
        }

        if (HasFlag(state, eContactStates.Tap))
        {
            this.InvokeOnContactTap(contact);

            // A tap found while the contact is still down comes from the hold branch.
            if (contact.Phase != TouchPhase.Ended)
            {
                this.InvokeOnContactHold(contact);
            }
        }

        if (HasFlag(state, eContactStates.Swipe))
        {
             this.InvokeOnSwipe(contact);
        }

        if (HasFlag(state, eContactStates.Up))
        {
            this.InvokeOnContactUp(contact);
        }
    }

    /// <summary>
    /// Order matters. A swipe is checked before release, so a swipe first seen on release comes
    /// with the up but without a tap. MovementState makes swipe and hold each fire at most once
    /// per contact.
    /// </summary>
    protected eContactStates DetermineState(Contact contact)
    {
        eContactStates state = eContactStates.Nothing;

        // Down
        if (contact.Phase == TouchPhase.Began)
        {
            state |= eContactStates.Down;
        }

        // Swipe
        if (contact.LifetimeMagnitude > config.SwipeThreshold && contact.MovementState == eMoveState.None)
        {
            contact.MovementState = eMoveState.Swiped;
            state |= eContactStates.Swipe;
        }
        // Up
        if (contact.Phase == TouchPhase.Ended)
        {
            // Tap
            if (contact.Lifetime < config.TapTime && contact.MovementState != eMoveState.Swiped)
            {
                state |= eContactStates.Tap;
            }

            state |= eContactStates.Up;
        }
        // Hold
        else if (contact.Lifetime > config.TapTime && contact.MovementState == eMoveState.None)
        {
            contact.MovementState = eMoveState.Tap;
            state |= eContactStates.Tap;
        }

        return state;
    }

    #region Event Invocation

    /// <summary>
    /// Groups are notified in index order, 0 then 1, skipping a group not yet created or switched
    /// off; the other invoke methods walk the groups the same way.
    /// </summary>
    void InvokeOnSwipe(Contact contact)
    {
        for (int i = 0; i < 2; i++)
        {
            InputGroup group = groups[i];
            if (group != null && IsGroupActive((eInputGroupType)i))
            {
                if (group.OnSwipe != null)
                {
                    group.OnSwipe(contact);
                }
            }
        }
    }

    void InvokeOnContactDown(Contact contact)
    {
        for (int i = 0; i < 2; i++)
        {
            InputGroup group = groups[i];
            if (group != null && IsGroupActive((eInputGroupType)i))
            {
                if (group.OnContactDown != null)
                {
                    group.OnContactDown(contact);
                }
            }
        }
    }

    void InvokeOnContactTap(Contact contact)
    {
        for (int i = 0; i < 2; i++)
        {
            InputGroup group = groups[i];

            if (group != null && IsGroupActive((eInputGroupType)i))
            {
                 
                if (group.OnContactTap != null)
                {
                    group.OnContactTap(contact);
                }
            }
        }
    }

    /// <summary>
    /// Called by DispatchEvent once per contact held past the tap time, right after its tap.
    /// </summary>
    void InvokeOnContactHold(Contact contact)
    {
        for (int i = 0; i < 2; i++)
        {
            InputGroup group = groups[i];
            if (group != null && IsGroupActive((eInputGroupType)i))
            {
                if (group.OnContactHold != null)
                {
                    group.OnContactHold(contact);
                }
            }
        }
    }

    void InvokeOnContactUp(Contact contact)
    {
        for (int i = 0; i < 2; i++)
        {
            InputGroup group = groups[i];
            if (group != null && IsGroupActive((eInputGroupType)i))
            {
                if (group.OnContactUp != null)
                {
                    group.OnContactUp(contact);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Stores the event's screen position and normalized delta and marks the contact as moving;
    /// OnPointerUp overrides that phase to Ended afterwards.
    /// </summary>
    void UpdateContact(Contact currentContact, PointerEventData eventData)
    {
        Vector2 normalizedDelta = NormalizeScreenDelta(eventData.delta);

        currentContact.ScreenPosition = eventData.position;
        currentContact.SetDeltaPosition(normalizedDelta);
        currentContact.Phase = TouchPhase.Moved;
    }

    #endregion

    /* IPointerDownHandler */
    #region IPointerDownHandler


    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        Vector2 normalizedDelta = NormalizeScreenDelta(eventData.delta);

        // A new pointer id gets a new Contact; a known id reuses its object, reset with phase
        // Began.
        if (!activeContacts.ContainsKey(eventData.pointerId))
        {
            Contact newContact = new Contact(eventData.position, normalizedDelta, eventData.pointerId, TouchPhase.Began);
            activeContacts.Add(eventData.pointerId, newContact);
        }
        else
        {
            activeContacts[eventData.pointerId].Reset(eventData.position, normalizedDelta, eventData.pointerId, TouchPhase.Began);
        }

        // Evaluated at once so Down is dispatched on the press itself rather than on the next
        // Update.
        eContactStates state = this.DetermineState(activeContacts[eventData.pointerId]);
        this.DispatchEvent(state, activeContacts[eventData.pointerId]);
    }

    #endregion

    /* IBeginDragHandler */
    #region IBeginDragHandler

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // Drag events for a pointer with no recorded press are ignored.
        if (activeContacts.ContainsKey(eventData.pointerId))
        {
            Contact currentContact = activeContacts[eventData.pointerId];
            this.UpdateContact(currentContact, eventData);

            eContactStates state = this.DetermineState(currentContact);
            this.DispatchEvent(state, currentContact);
        }
    }

    #endregion

    /* IDragHandler */
    #region IDragHandler

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (activeContacts.ContainsKey(eventData.pointerId))
        {
            Contact currentContact = activeContacts[eventData.pointerId];
            this.UpdateContact(currentContact, eventData);

            eContactStates state = this.DetermineState(currentContact);
            this.DispatchEvent(state, currentContact);
        }
    }

    #endregion

    /* IEndDragHandler */
    #region IEndDragHandler

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        if (activeContacts.ContainsKey(eventData.pointerId))
        {
            Contact currentContact = activeContacts[eventData.pointerId];
            this.UpdateContact(currentContact, eventData);

            eContactStates state = this.DetermineState(currentContact);
            this.DispatchEvent(state, currentContact);
        }
    }

    #endregion

    /* IPointerUpHandler */
    #region IPointerUpHandler
    
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (activeContacts.ContainsKey(eventData.pointerId))
        {
            Contact currentContact = activeContacts[eventData.pointerId];
            this.UpdateContact(currentContact, eventData);
            // Set after UpdateContact, which marks the contact Moved, so DetermineState sees the
            // release.
            currentContact.Phase = TouchPhase.Ended;
            
            eContactStates state = this.DetermineState(currentContact);
            this.DispatchEvent(state, currentContact);
        }
    }
    #endregion
}

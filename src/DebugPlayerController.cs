/*
 * Drives CharacterMovement from touch input. A swipe moves the character in the contact's
 * normalized direction at factor 1, and a contact released as a tap makes it jump, but only while
 * it is grounded.
 */
using UnityEngine;

public class DebugPlayerController : MonoBehaviour
{
	CharacterMovement m_Movement;

	private ContactInput m_Contacts;

	private void Awake()
	{
		m_Contacts = GetComponent<ContactInput>();
	}

	private void OnEnable()
	{
		InputGroup group = m_Contacts.GetInputGroup(eInputGroupType.Gameplay);
		group.OnSwipe += OnSwipe;
		group.OnContactUp += OnJump;
		// Both handlers dereference m_Movement, so a CharacterMovement must be on this object.
		m_Movement = GetComponent<CharacterMovement>();
	}

	private void OnDisable()
	{
		InputGroup group = m_Contacts.GetInputGroup(eInputGroupType.Gameplay);
		group.OnSwipe -= OnSwipe;
		group.OnContactUp -= OnJump;
	}

	private void OnSwipe(Contact contact)
	{
		m_Movement.Move(contact.NormalizedDirection, 1f);
	}

	private void OnJump(Contact contact)
	{
		if (contact.MovementState == eMoveState.Tap && m_Movement.IsGrounded)
		{
			m_Movement.Jump();
		}
	}
}

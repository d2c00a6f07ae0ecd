/*
 * Shows the latest gameplay contact event on screen. The handlers are attached to the Gameplay
 * input group while the component is enabled and detached when it is disabled. Each handler
 * overwrites one string, which OnGUI draws as a label.
 */
using UnityEngine;

public class DebugInput : MonoBehaviour {

	private ContactInput m_Contacts;
	private string logString = string.Empty;
	
	void Awake ()
	{
		// Awake fetches the ContactInput before OnEnable uses it, so without one on this object
		// OnEnable throws.
		m_Contacts = GetComponent<ContactInput>();
	}
	
	void OnEnable()
	{
		InputGroup group = m_Contacts.GetInputGroup(eInputGroupType.Gameplay);
		group.OnSwipe += OnSwipe;
		
		group.OnContactDown += OnDown; 
		group.OnContactHold += OnHold;
		group.OnContactUp += OnUp;
	}
	
	void OnDisable()
	{
		InputGroup group = m_Contacts.GetInputGroup(eInputGroupType.Gameplay);
		group.OnSwipe -= OnSwipe;
		
		group.OnContactDown -= OnDown; 
		group.OnContactHold -= OnHold;
		group.OnContactUp -= OnUp;
	}
	
	void OnSwipe (Contact aContact) 
	{
		logString = "Contact Swipe: " + aContact;
	}
	
	void OnDown(Contact aContact)
	{
		logString = "Contact Down: " + aContact;
	}
	
	void OnHold(Contact aContact)
	{
		logString = "Contact Hold: " + aContact;
	}
	
	void OnUp(Contact aContact)
	{
		logString = "Contact Up: " + aContact;
	}
	
	void OnGUI()
	{
		GUILayout.Label(logString);
	}
}

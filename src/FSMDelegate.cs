/// <summary>
/// Called when a state machine takes a transition.
/// </summary>
public delegate void FSMDelegate();

/// <summary>
/// States of the player controller's state machine. Idling is the first member, so it is also
/// the state before the machine is initialized.
/// </summary>
public enum eState
{
    Idling = 0,
    Running,
    Jumping,
    Sliding,
    QuickFalling,
    Attacking
}

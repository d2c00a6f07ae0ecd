/// <summary>
/// What a contact has turned into so far. A contact starts as None and becomes Tap (held past
/// the tap time) or Swiped, and keeps that state until it is reused.
/// </summary>
public enum eMoveState
{
    None = 0,
    Tap,
    Swiped
}

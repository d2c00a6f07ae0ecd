/// <summary>
/// A plain event without arguments.
/// </summary>
public delegate void EventDelegate();

/// <summary>
/// A plain game event without arguments.
/// </summary>
public delegate void OnEventDelegate();

/// <summary>
/// The action of a timed command.
/// </summary>
public delegate void ExecutionDelegate();

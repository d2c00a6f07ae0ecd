/// <summary>
/// Asked by an idle action whether it is complete.
/// </summary>
public delegate bool ActionCompletionDelegate();

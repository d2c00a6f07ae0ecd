/// <summary>
/// Tells whether a timed command may run now.
/// </summary>
public delegate bool PredicateDelegate();

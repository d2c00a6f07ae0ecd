/// <summary>
/// An event with one argument.
/// </summary>
public delegate void SingleArgDelegate<T>(T value);

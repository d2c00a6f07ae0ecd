/// <summary>
/// Receives a touch contact from an input group.
/// </summary>
public delegate void ContactDelegate(Contact contact);

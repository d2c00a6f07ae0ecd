/// <summary>
/// Whether an upgrade or powerup changes the character's skin. The inspector attributes show the
/// skin type for value 1, Skinned.
/// </summary>
public enum eSkinType
{
    DeviceSpecific = 0,
    Skinned = 1
}

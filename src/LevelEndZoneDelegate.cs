/// <summary>
/// Raised when the player reaches a level end zone.
/// </summary>
public delegate void LevelEndZoneDelegate();

/// <summary>
/// Raised when an achievement is completed.
/// </summary>
public delegate void AchievementCompletedDelegate(Achievement achievement);

/// <summary>
/// Raised when an upgrade is bought, with its ID.
/// </summary>
public delegate void UpgradeBought(string upgradeId);

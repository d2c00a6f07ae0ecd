/// <summary>
/// Raised when a purchase in the purchase popup has completed.
/// </summary>
public delegate void UpgradePurchasedCallback();

/// <summary>
/// Raised with a coin amount: the new total, or the coins rewarded.
/// </summary>
public delegate void CoinAmountChangedDelegate(int coinAmount);

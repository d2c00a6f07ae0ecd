/// <summary>
/// Whether the coin counter is counting up to a new amount.
/// </summary>
public enum eCoinCountState
{
    IDLE = 0,
    COUNTING
}

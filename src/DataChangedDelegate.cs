/// <summary>
/// Raised when a statistic value is set, with its key and new value.
/// </summary>
public delegate void DataChangedDelegate(string key, float value);

/// <summary>
/// Called while a statistic is constructed, to subscribe what updates it.
/// </summary>
public delegate void StatisticCreatorDelegate(Statistic statistic);

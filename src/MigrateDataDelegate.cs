/// <summary>
/// Custom migration step: returns the profile JSON changed for the new version.
/// </summary>
public delegate string MigrateDataDelegate(string profileJson, string profileVersion);

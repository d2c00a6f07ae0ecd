/*
 * Upgrades a saved profile's JSON to one target version. MigrateData first passes the raw text and
 * its old version to the optional delegate. It then parses the result, sets Version to the target
 * and appends the target to the VersionHistory array.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

public class DataMigration
{
    const string VersionName = "Version";
    const string VersionHistoryName = "VersionHistory";

    string version;
    List<string> obsoleteVersions;
    MigrateDataDelegate onMigrateData;
    
    public string Version { get { return version; } set { version = value; } }
    public List<string> ObsoleteVersions { get { return obsoleteVersions; } set { obsoleteVersions = value; } }

    public DataMigration(string version, List<string> obsoleteVersions = null, MigrateDataDelegate onMigrateData = null)
    {
        this.version = version;
        this.obsoleteVersions = obsoleteVersions;
        this.onMigrateData = onMigrateData;
    }

    /// <summary>
    /// The delegate's output must be valid JSON holding a VersionHistory array, since the cast and
    /// Add depend on it. Example: with target "b", {"Version":"a","VersionHistory":["a"]} becomes
    /// Version "b" with history ["a","b"].
    /// </summary>
    public string MigrateData(string profileJson, string profileVersion)
    {
        if (onMigrateData != null)
        {
            profileJson = onMigrateData(profileJson, profileVersion);
        }

        JObject profile = JObject.Parse(profileJson);

        profile[VersionName] = version;

        JArray versionHistory = (JArray)profile[VersionHistoryName];
        versionHistory.Add(version);
        profile[VersionHistoryName] = versionHistory;

        return profile.ToString();
    }
}

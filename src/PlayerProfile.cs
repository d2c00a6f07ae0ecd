/*
 * Stores one SaveData object as JSON under the profile name in PlayerPrefs. LoadProfile takes the
 * stored text; when nothing is stored, it serializes the default data and records a newPlayer
 * analytics event instead. It then passes the text through the migration chain, deserializes it
 * and writes the result straight back. Migrations are kept in order, and only those after the one
 * matching the stored version run.
 */
using DeltaDNA;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerProfile
{
    private const string VersionName = "Version";

    private SaveData data;

    private string profileName = "profile0";

    private List<DataMigration> dataMigrations;

    public PlayerProfile(string name)
    {
        data = new SaveData();

        dataMigrations = new List<DataMigration>() { new DataMigration("1.0.0") };
        profileName = name;
    }

    public string GetProfileName()
    {
        return profileName;
    }

    public SaveData GetData()
    {
        return data;
    }

    public bool SaveProfile()
    {
        string jsonString = JsonConvert.SerializeObject(data);

        if (String.IsNullOrEmpty(jsonString))
        {
            Debug.LogError("Invalid data in profile " + profileName);
            return false;
        }

        PlayerPrefs.SetString(profileName, jsonString);

        PlayerPrefs.Save();

        return true;
    }

    public bool LoadProfile()
    {
        string jsonString = string.Empty;

        string rawData = PlayerPrefs.GetString(profileName, string.Empty);

        // Create new profile if none is found
        if (string.IsNullOrEmpty(rawData))
        {
            jsonString = JsonConvert.SerializeObject(data);

            GameEvent newPlayerEvent = new GameEvent("newPlayer").AddParam("clientVersion", Application.version);
            DDNA.Instance.RecordEvent(newPlayerEvent);
        }
        else
        {
            jsonString = rawData;
        }

        jsonString = VersionCheckProfile(jsonString);

        // Deserialize the object
        SaveData newData = JsonConvert.DeserializeObject<SaveData>(jsonString);

        // A null result, such as stored JSON of null, leaves the current data in place and returns
        // false.
        if (newData != null)
        {
            data = newData;
            
            // Saving right after loading persists any migrated form; its return value is ignored.
            SaveProfile();

            return true;

        }

        return false;
    }

    public bool ClearProfile()
    {
        data = new SaveData();

        SaveProfile();

        return true;
    }

    private string VersionCheckProfile(string profileJson)
    {
        //check profile version and make sure that the profile is updated to latest version format (indicated by SaveData)
        if (!string.IsNullOrEmpty(profileJson))
        {
            // Parse sits outside the try, so text that is not a JSON object throws out of
            // LoadProfile instead of being logged.
            JObject rawJson = JObject.Parse(profileJson);

            try
            {
                string version = (string)rawJson[VersionName];

                // FindIndex gives -1 when nothing matches, so the start index becomes 0 and every
                // migration runs. With the single 1.0.0 migration, a stored 1.0.0 starts at 1 and
                // runs none. Each migration receives the version read at the start.
                int indexOfLastDataUsed = dataMigrations.FindIndex(dataMigration => dataMigration.Version == version || dataMigration.ObsoleteVersions != null && dataMigration.ObsoleteVersions.Contains(version)) + 1;

                if (indexOfLastDataUsed < dataMigrations.Count)
                {
                    for (int i = indexOfLastDataUsed; i < dataMigrations.Count; i++)
                    {
                        profileJson = dataMigrations[i].MigrateData(profileJson, version);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Exception: " + ex.Message + " - Versioning profile encountered a JSON parsing error. Aborting.");
            }
        }

        return profileJson;
    }
}

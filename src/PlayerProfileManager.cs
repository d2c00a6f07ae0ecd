/*
 * Caches PlayerProfile objects in static lists and stores their names as a JSON array under the
 * PROFILES key. GetPlayerProfile loads the name list on first use, then returns a cached profile
 * with a matching name, or creates one and adds its name to the stored list if new. Created
 * profiles hold default data; nothing here calls LoadProfile.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerProfileManager
{
    private const string ProfilesTag = "PROFILES";
    static List<PlayerProfile> profiles = new List<PlayerProfile>();
    static List<string> profileNames = new List<string>();

    public static void ClearAllProfiles()
    {
        LoadProfileList();

        for (int i = 0; i < profiles.Count; i++)
        {
            //clear each profile
            profiles[i].ClearProfile();
        }

        //save no profiles, and forget them in memory too
        PlayerPrefs.SetString(ProfilesTag, string.Empty);
        profiles.Clear();
        profileNames.Clear();
    }

    public static PlayerProfile GetPlayerProfile(string name)
    {
        // While the name list is empty, every call rereads PROFILES; once LoadProfileList fills
        // it, its own GetPlayerProfile calls skip this branch.
        if (profileNames.Count == 0)
        {
            LoadProfileList();
        }

        for (int i = 0; i < profiles.Count; i++)
        {
            if (profiles[i].GetProfileName() == name)
            {
                return profiles[i];
            }
        }

        return CreatePlayerProfile(name);
    }

    private static void LoadProfileList()
    {
        profileNames.Clear();


        string result = PlayerPrefs.GetString(ProfilesTag);

        if (!string.IsNullOrEmpty(result))
        {
            // The deserialized list replaces the cleared one, so duplicate names stored under
            // PROFILES are kept.
            profileNames = JsonConvert.DeserializeObject<List<string>>(result);
        }

        for (int i = 0; i < profileNames.Count; i++)
        {
            // A name that already has a profile object keeps it; only missing ones are created.
            GetPlayerProfile(profileNames[i]);
        }
    }

    private static string AddProfileName(string name)
    {
        profileNames.Add(name);

        string jsonString = JsonConvert.SerializeObject(profileNames);

        PlayerPrefs.SetString(ProfilesTag, jsonString);

        return name;

    }

    private static bool DoesProfileNameExist(string name)
    {
        for (int i = 0; i < profileNames.Count; i++)
        {
            if (profileNames[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    private static PlayerProfile CreatePlayerProfile(string name)
    {
        // A name already in the list is not added again, so profiles that are listed but not yet
        // created do not duplicate it.
        if (!DoesProfileNameExist(name))
        {
            AddProfileName(name);
        }

        PlayerProfile newProfile = new PlayerProfile(name);

        profiles.Add(newProfile);

        return newProfile;
    }
}

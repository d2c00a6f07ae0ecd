// Stand-in for the engine's key-value store (UnityEngine.PlayerPrefs), persisted to <EngineHost.PersistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>String preferences kept in memory; read from the file on first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;

        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                {
                    data = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return data;
            }
        }

        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value) => Data[key] = value;

        /// <summary>Writes all preferences to PlayerPrefs.json.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }

        /// <summary>Drops the in-memory values (unsaved changes are lost); the file is read again on next use.</summary>
        internal static void Unload() => data = null;
    }
}

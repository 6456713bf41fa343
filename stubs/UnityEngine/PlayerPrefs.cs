// Stand-in for the Unity engine (not rebuilt): PlayerPrefs, kept in a JSON file at each change (the
// player writes it at the latest when it quits), so a second start sees what the first saved.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        /// <summary>The file the values are kept in (set by the host).</summary>
        public static string path = "playerprefs.json";

        static Store store;
        static string storePath;

        static Store Data
        {
            get
            {
                // Unity has no settable location; here a changed path makes the next access read
                // that file, or start empty where none exists.
                if (store == null || storePath != path)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
        {
            T value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            Remove(key);
            values[key] = value;
            Save();
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(Data.ints, key, defaultValue); }

        public static float GetFloat(string key, float defaultValue = 0) { return Get(Data.floats, key, defaultValue); }

        public static string GetString(string key, string defaultValue = "") { return Get(Data.strings, key, defaultValue); }

        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }

        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }

        public static void SetString(string key, string value) { Set(Data.strings, key, value); }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            storePath = path;
            store = new Store();
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(Data));
        }
    }
}

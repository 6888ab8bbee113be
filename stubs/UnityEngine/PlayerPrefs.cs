// Stand-in for Unity's PlayerPrefs: kept in memory, Save() writes them to Application.persistentDataPath/PlayerPrefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                try
                {
                    if (File.Exists(FilePath))
                    {
                        var d = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
                        foreach (var kv in d)
                        {
                            var t = kv.Value[0]; var v = kv.Value[1];
                            prefs[kv.Key] = t == "i" ? (object)int.Parse(v, CultureInfo.InvariantCulture) : t == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                        }
                    }
                }
                catch (Exception e) { Debug.LogException(e); }
                return prefs;
            }
        }

        internal static void Reload() { prefs = null; }

        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { Prefs.Remove(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        /// <summary>
        /// Values reach the file only when Save is called, unlike Unity, which also writes
        /// preferences to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            var d = new Dictionary<string, string[]>();
            foreach (var kv in Prefs)
                d[kv.Key] = kv.Value is int ? new[] { "i", ((int)kv.Value).ToString(CultureInfo.InvariantCulture) }
                          : kv.Value is float ? new[] { "f", ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) }
                          : new[] { "s", (string)kv.Value };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
        }
    }
}

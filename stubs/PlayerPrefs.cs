// Stand-in for Unity's PlayerPrefs: the saved values, kept as JSON in one file so that progress
// survives a restart. The environment variable PLAYERPREFS_FILE names the file; without it the
// file is playerprefs.json in the user's local application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "playerprefs.json");

        private static Dictionary<string, string> Values
        {
            get {
                if (values == null)
                    values = File.Exists(FilePath) ?
                        JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) :
                        new Dictionary<string, string>();
                return values;
            }
        }

        /// <summary>
        /// Reads the file again on the next use.
        /// </summary>
        internal static void Reload()
        {
            values = null;
        }

        public static bool HasKey(string _key)
        {
            return Values.ContainsKey(_key);
        }

        public static int GetInt(string _key)
        {
            return Values.TryGetValue(_key, out string value) ? int.Parse(value) : 0;
        }

        public static void SetInt(string _key, int _value)
        {
            SetString(_key, _value.ToString());
        }

        public static string GetString(string _key)
        {
            return Values.TryGetValue(_key, out string value) ? value : string.Empty;
        }

        public static void SetString(string _key, string _value)
        {
            Values[_key] = _value;
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Save()
        {
            string path = Path.GetFullPath(FilePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }
}

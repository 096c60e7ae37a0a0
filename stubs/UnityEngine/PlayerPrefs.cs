// Stand-in for the Unity engine's PlayerPrefs: a key/value store kept as a JSON file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string kFileName = "PlayerPrefs.json";
        private static Dictionary<string, JToken> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, kFileName); }
        }

        private static Dictionary<string, JToken> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, JToken>();
                    if (File.Exists(FilePath))
                    {
                        JObject saved = JObject.Parse(File.ReadAllText(FilePath));
                        foreach (KeyValuePair<string, JToken> pair in saved)
                        {
                            _values[pair.Key] = pair.Value;
                        }
                    }
                }
                return _values;
            }
        }

        /// <summary>
        /// Not a member of the engine's PlayerPrefs. Clearing the cache makes the next access
        /// reread the JSON file, so any values set since the last Save are lost.
        /// </summary>
        internal static void ResetCache()
        {
            _values = null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.Float ? v.Value<float>() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = new JValue(value);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = new JValue((double)value);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = new JValue(value ?? "");
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>Writes every key to the JSON file.</summary>
        public static void Save()
        {
            // Here only Save writes the file, while the engine also writes preferences to disk
            // when the application quits.
            JObject file = new JObject();
            foreach (KeyValuePair<string, JToken> pair in Values)
            {
                file[pair.Key] = pair.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, file.ToString(Formatting.Indented));
        }
    }
}

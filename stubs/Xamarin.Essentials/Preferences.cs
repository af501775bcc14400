// Stand-in for Xamarin.Essentials' Preferences (the served package throws on this platform):
// values kept in a JSON file under the app's data folder (environment variable QUAVODOR_DATA,
// read at each use; default <temp>/quavodor), read and written at each call.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object Lock = new object();

        private static string FilePath
        {
            get
            {
                var data = Environment.GetEnvironmentVariable("QUAVODOR_DATA");
                var root = string.IsNullOrEmpty(data) ? Path.Combine(Path.GetTempPath(), "quavodor") : data;
                return Path.Combine(root, "shared_prefs", "xamarinessentials.json");
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);

        public static int Get(string key, int defaultValue) => Read(key, defaultValue);

        /// <summary>A null string removes the key, as on Android.</summary>
        public static void Set(string key, string value) => Write(key, value == null ? null : new JValue(value));

        public static void Set(string key, bool value) => Write(key, new JValue(value));

        public static void Set(string key, int value) => Write(key, new JValue(value));

        private static T Read<T>(string key, T defaultValue)
        {
            lock (Lock)
            {
                var values = Load(FilePath);
                return values.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
            }
        }

        private static void Write(string key, JToken value)
        {
            lock (Lock)
            {
                var path = FilePath;
                var values = Load(path);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, values.ToString(Formatting.Indented));
            }
        }

        private static JObject Load(string path) => File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
    }
}

// Stand-in for the Unity engine: PlayerPrefs (kept in a file of the data folder), Application, Debug,
// Screen, Input and JsonUtility (on Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string file;

        internal static void Load(string path)
        {
            file = path;
            store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
        }

        static void Write()
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(store));
        }

        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            store.ints.Remove(key); store.strings.Remove(key);
            values[key] = value;
            // Every change is written to the file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the player quits.
            Write();
        }

        public static void SetInt(string key, int value) { Set(store.ints, key, value); }
        public static void SetString(string key, string value) { Set(store.strings, key, value ?? ""); }
        public static int GetInt(string key) { return store.ints.TryGetValue(key, out int v) ? v : 0; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return store.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.strings.ContainsKey(key); }

        public static void DeleteAll()
        {
            store = new Store();
            Write();
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }

        public static void Quit()
        {
            // Unity ends the running player here; this stub only logs and sets
            // Engine.QuitRequested.
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>Stands in for the browser: prints the address.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception e)
        {
            string where = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(where) ? "" : " (" + where + ")"));
        }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        public static bool GetKey(KeyCode key) { return Engine.keysHeld.Contains(key); }
    }

    public static class JsonUtility
    {
        /// <summary>Reads the public and [SerializeField] fields; nested objects and lists exist even where the JSON leaves them out.</summary>
        public static T FromJson<T>(string json)
        {
            object result = Activator.CreateInstance(typeof(T), true);
            Engine.Fill(result, null);
            JsonConvert.PopulateObject(json, result, Settings);
            return (T)result;
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Engine.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}

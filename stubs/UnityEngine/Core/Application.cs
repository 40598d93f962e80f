// Stand-in for the Unity engine (UnityEngine): Application, Screen, Resolution, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Stand-in API: every URL passed to OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Stand-in API: set by Quit.</summary>
        public static bool QuitRequested;

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>Env var UNITY_PERSISTENT_DATA_PATH (read on every access), else &lt;base dir&gt;/PersistentData; created on demand.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString()
        {
            return width + " x " + height;
        }
    }

    public static class Screen
    {
        static Resolution s_Resolution = new Resolution { width = 1920, height = 1080 };

        /// <summary>Stand-in API: the last SetResolution's full-screen flag.</summary>
        public static bool fullScreen = true;

        public static Resolution currentResolution
        {
            get { return s_Resolution; }
        }

        public static int width
        {
            get { return s_Resolution.width; }
        }

        public static int height
        {
            get { return s_Resolution.height; }
        }

        /// <summary>Records the resolution into currentResolution (and fullScreen).</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Resolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    /// <summary>Log and print go to standard output (the game's log lines); warnings, errors and exceptions to standard error.</summary>
    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>Stored as PlayerPrefs.json in Application.persistentDataPath: written on Set*/Save, read on each Get*.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Store Read()
        {
            string path = FilePath;
            if (!File.Exists(path))
                return new Store();
            return JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store();
        }

        static void Write(Store store)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Read().ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return Read().floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Read().strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Store store = Read();
            Remove(store, key);
            store.ints[key] = value;
            Write(store);
        }

        public static void SetFloat(string key, float value)
        {
            Store store = Read();
            Remove(store, key);
            store.floats[key] = value;
            Write(store);
        }

        public static void SetString(string key, string value)
        {
            Store store = Read();
            Remove(store, key);
            store.strings[key] = value ?? "";
            Write(store);
        }

        public static bool HasKey(string key)
        {
            Store store = Read();
            return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Store store = Read();
            Remove(store, key);
            Write(store);
        }

        public static void DeleteAll()
        {
            Write(new Store());
        }

        public static void Save()
        {
            Write(Read());
        }

        static void Remove(Store store, string key)
        {
            store.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }
    }
}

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

        /// <summary>Stand-in API: set by Quit; the host ends after that frame.</summary>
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

        /// <summary>Records the URL and prints it on standard output, where a user would see the browser open.</summary>
        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.Out.WriteLine("Open URL: " + url);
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

    /// <summary>Stored as PlayerPrefs.json in Application.persistentDataPath: written on SetInt, read on each GetInt.</summary>
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, int> Read()
        {
            string path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, int>();
            return JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) ?? new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Read().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> ints = Read();
            ints[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(ints, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}

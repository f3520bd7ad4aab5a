// Stand-in for the Unity engine (UnityEngine): Debug, Application, PlayerPrefs, Resources, TextAsset, Random, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The log, written to standard output.</summary>
    public static class Debug
    {
        /// <summary>Whether this is a development build; false unless the start says debug.</summary>
        public static bool isDebugBuild { get; set; }

        /// <summary>Writes a message.</summary>
        public static void Log(object message) => Console.WriteLine(message ?? "Null");

        /// <summary>Writes a warning.</summary>
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        /// <summary>Writes an error.</summary>
        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        /// <summary>Writes an exception.</summary>
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);

        /// <summary>Pauses the editor; here it writes that it would.</summary>
        public static void Break() => Console.WriteLine("Debug.Break");
    }

    /// <summary>The platforms an app can run on (Unity's numbers).</summary>
    public enum RuntimePlatform
    {
        /// <summary>macOS player.</summary>
        OSXPlayer = 1,
        /// <summary>iPhone player.</summary>
        IPhonePlayer = 8,
        /// <summary>Android player.</summary>
        Android = 11,
    }

    /// <summary>The app: its data folder, platform, links it opens and its quitting.</summary>
    public static class Application
    {
        /// <summary>Set once Quit was called.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The data folder: PROGRAM_DATA_DIR, else "data" under the current directory; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PROGRAM_DATA_DIR");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The platform: PROGRAM_PLATFORM (a RuntimePlatform name), Android by default.</summary>
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("PROGRAM_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;

        /// <summary>The app's version.</summary>
        public static string version => "1.0";

        /// <summary>Opens a link: writes it.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        /// <summary>Asks the app to end: sets QuitRequested.</summary>
        public static void Quit()
        {
            QuitRequested = true;
            Console.WriteLine("Application.Quit");
        }
    }

    /// <summary>Small saved settings, kept in playerprefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store _store;
        private static string _file;

        private static Store Data
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (_store != null && file == _file) return _store;
                _file = file;
                _store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                return _store;
            }
        }

        /// <summary>The int saved under the key, or the default.</summary>
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>The string saved under the key, or the default.</summary>
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>Saves a string under the key (replacing an int saved there).</summary>
        public static void SetString(string key, string value) { Data.ints.Remove(key); Data.strings[key] = value; Save(); }

        /// <summary>True when anything is saved under the key.</summary>
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);

        /// <summary>Writes the file.</summary>
        public static void Save() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"), JsonSerializer.Serialize(Data));

        /// <summary>Drops the cache so the file is read again on next use.</summary>
        internal static void Reload() => _store = null;
    }

    /// <summary>A text file loaded from Resources.</summary>
    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }

        /// <summary>The content as text.</summary>
        public string text { get; }

        /// <summary>The text.</summary>
        public override string ToString() => text;
    }

    /// <summary>Assets loaded by path from the Resources folder beside the running program.</summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> Loaded = new Dictionary<(string, Type), Object>();

        /// <summary>A Sprite from path + ".png" (size from the PNG header), or a TextAsset from path + ".txt" or ".json";
        /// null when no such file exists. The same path answers the same object.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Loaded.TryGetValue((path, typeof(T)), out Object cached) && cached) return (T)cached;
            Object asset = null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (typeof(T).IsAssignableFrom(typeof(Sprite)) && File.Exists(file + ".png"))
            {
                if (ReadPngSize(file + ".png", out int width, out int height)) asset = new Sprite(name, width, height);
                else Debug.LogError("Resources.Load: not a PNG file: " + file + ".png");
            }
            if (asset == null && typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in new[] { ".txt", ".json" })
                {
                    if (!File.Exists(file + extension)) continue;
                    asset = new TextAsset(File.ReadAllText(file + extension)) { name = name };
                    break;
                }
            }
            if (asset == null) return null;
            Loaded[(path, typeof(T))] = asset;
            return (T)asset;
        }

        private static bool ReadPngSize(string file, out int width, out int height)
        {
            width = height = 0;
            var header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
                if (stream.Read(header, 0, 24) < 24) return false;
            if (header[0] != 0x89 || header[1] != (byte)'P' || header[2] != (byte)'N' || header[3] != (byte)'G') return false;
            width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
            height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            return true;
        }
    }

    /// <summary>Random numbers for the game.</summary>
    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>Restarts the sequence from a seed.</summary>
        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>An int from min (included) to max (excluded); min when the range is empty.</summary>
        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A float from 0 to 1, both included.</summary>
        public static float value => _random.Next(0, (1 << 24) + 1) / (float)(1 << 24);
    }

    /// <summary>The screen's size in pixels: 1080 x 1920.</summary>
    public static class Screen
    {
        /// <summary>Width in pixels.</summary>
        public static int width { get; } = 1080;

        /// <summary>Height in pixels.</summary>
        public static int height { get; } = 1920;
    }
}

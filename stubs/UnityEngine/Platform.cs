// Stand-in for the Unity engine's platform services (Screen, Application, PlayerPrefs, Debug,
// Resources, SystemInfo, QualitySettings, layers, enums, attributes). It renders and plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }
    public enum DeviceOrientation { Unknown, Portrait }
    public enum KeyCode { Escape = 27, R = 114 }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public static class Application
    {
        // A player build, never the editor.
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always reports a local network, unlike Unity, which reports the device's actual
        /// connection and gives NotReachable when it is offline.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "hopping-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        // Printed; never opened.
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit");
            // This only sets a flag for the host to act on, unlike Unity, where Quit closes the
            // running player.
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        /// <summary>
        /// Warnings and errors go to standard output the same way as plain messages, unlike Unity,
        /// which records them in its log with their severity.
        /// </summary>
        public static void LogWarning(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine(message); }
        // Editor gizmo line: nothing is drawn here.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Kept as JSON in playerprefs.txt under persistentDataPath; a key holds one type at a time.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }
        static Store store;
        static string storePath;

        static Store Prefs
        {
            get
            {
                string p = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (store == null || p != storePath)
                {
                    storePath = p;
                    store = File.Exists(p) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(p)) : new Store();
                }
                return store;
            }
        }

        static void Save() { Store s = Prefs; File.WriteAllText(storePath, JsonSerializer.Serialize(s)); }
        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set<T>(Dictionary<string, T> d, string key, T value) { Prefs.Ints.Remove(key); store.Floats.Remove(key); d[key] = value; Save(); }
        static T Get<T>(Dictionary<string, T> d, string key, T def) { T v; return d.TryGetValue(key, out v) ? v : def; }

        public static void SetInt(string key, int value) { Set(Prefs.Ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Prefs.Floats, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(Prefs.Ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(Prefs.Floats, key, defaultValue); }
        public static void DeleteAll() { Prefs.Ints.Clear(); store.Floats.Clear(); Save(); }
    }

    public static class Resources
    {
        // <AppContext.BaseDirectory>/Resources/<path>.wav as an AudioClip (the game loads only sounds); null when missing.
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
            return File.Exists(full) ? AudioClip.FromFile(Path.GetFileName(path), File.ReadAllBytes(full)) : null;
        }
    }

    public static class SystemInfo
    {
        // Written as a host name is (letters, digits, '.', '-'), so it never equals a test device's name.
        public static string deviceName { get { return Regex.Replace(Environment.MachineName, "[^A-Za-z0-9.-]", "-"); } }
    }

    public static class QualitySettings
    {
        public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        // Nothing is rendered, so no level applies.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 },
            { "Obstacles", 8 }, { "Disabled", 9 } };
        public static int NameToLayer(string layerName) { int l; return layers.TryGetValue(layerName, out l) ? l : -1; }
    }
}

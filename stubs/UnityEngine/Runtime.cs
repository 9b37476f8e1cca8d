// Stand-in for Unity's engine: Time, Application, PlayerPrefs, Resources, Debug, Random and Social.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Host.FrameTime; } }
        public static float time { get { return (float)Host.time; } }
        /// <summary>
        /// This is the same clock as time here. In Unity it is real time, which ignores timeScale
        /// and keeps running within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Host.time; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int frameAsked;
        public bool allowSceneActivation = true;
        public bool isDone;
        public float progress;
    }

    public static class Application
    {
        public static void LoadLevel(string name)
        {
            // A scene the host does not know is skipped silently here. Unity logs an error when
            // the scene is not in the build.
            if (Host.HasScene(name, -1)) Host.RequestLoad(name, false);
        }

        public static void LoadLevel(int index)
        {
            string name = Host.SceneName(index);
            if (Host.HasScene(name, index)) Host.RequestLoad(name, false);
        }

        public static void LoadLevelAdditive(int index)
        {
            string name = Host.SceneName(index);
            if (Host.HasScene(name, index)) Host.RequestLoad(name, true);
        }

        /// <summary>The scene loads on a later frame, once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { sceneName = name };
            if (Host.HasScene(name, -1)) Host.RequestAsync(op);
            else op.isDone = true;
            return op;
        }

        public static void OpenURL(string url)
        {
            // The URL is logged and recorded here, not handed to the system browser as Unity does.
            Debug.Log("Opening URL: " + url);
            Host.OpenedURLs.Add(url);
        }
    }

    /// <summary>Kept in memory and written through to a file; the PLAYERPREFS_FILE variable names it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiniGolf", "PlayerPrefs.txt");
                return path;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(Escape(pair.Key) + "\t" + Escape(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Clear()
        {
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
        }

        /// <summary>
        /// Every set writes the file at once here. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Write(); }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; Write(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save() { Write(); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Prefabs come from the host's registry; text files from the Resources folder beside the program.</summary>
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            GameObject prefab = Host.Prefab(path);
            if (prefab != null) return prefab;
            return Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any type other than TextAsset gives null here. Unity loads any asset type from
            // Resources.
            if (systemTypeInstance != typeof(TextAsset)) return null;
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(Folder, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Host.Log.Add(line);
            if (Host.Echo) Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int seed { set { generator = new System.Random(value); } }

        /// <summary>The int overload excludes max.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>The float overload includes max.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Social
    {
        static LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        /// <summary>Signs a player in, as only a test does; the game itself never can here.</summary>
        public static void SignIn(string userName, Texture2D image)
        {
            user = new LocalUser { authenticated = true, userName = userName, image = image };
        }

        internal static void Clear() { user = new LocalUser(); }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get; set; }
            public Texture2D image { get; set; }

            /// <summary>
            /// Nobody signs in here: the answer is the current state, false unless a test signed in.
            /// As on the device, it comes back on a later frame, not inside the call.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Host.Post(delegate { callback(authenticated); });
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(System.Action<bool> callback);
    }
}

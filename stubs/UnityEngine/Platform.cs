// Stand-in for Unity's platform services: Debug, Time, Input (set by the host), Screen, Application, PlayerPrefs
// (kept in a file on Save), Resources (files under Resources/ folders beside the program) and LayerMask (the layers
// of ProjectSettings/TagManager.asset beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += dt;
            frameCount++;
        }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
    }

    public static class Input
    {
        static readonly Gyroscope s_Gyro = new Gyroscope();
        static bool s_Button, s_PrevButton, s_NextButton;
        static Vector3 s_Position, s_PrevPosition, s_NextPosition;

        public static Gyroscope gyro { get { return s_Gyro; } }
        public static Vector3 mousePosition { get { return s_Position; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_Button; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Button && !s_PrevButton; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Button && s_PrevButton; }

        /// <summary>"Mouse X" and "Mouse Y": the pointer's movement this frame, times Unity's default sensitivity 0.1.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return (s_Position.x - s_PrevPosition.x) * 0.1f;
            if (axisName == "Mouse Y") return (s_Position.y - s_PrevPosition.y) * 0.1f;
            // Any other axis gives 0, including Unity's default "Horizontal" and "Vertical",
            // whereas Unity reads those from the input and throws an ArgumentException for an axis
            // that is not set up.
            return 0f;
        }

        /// <summary>Stand-in only: the device's pointer (left button) for the next frame.</summary>
        public static void SetMouse(Vector3 position, bool buttonDown)
        {
            s_NextPosition = position;
            s_NextButton = buttonDown;
        }

        /// <summary>Stand-in only: the device's gyroscope attitude.</summary>
        public static void SetGyroAttitude(Quaternion attitude) { s_Gyro.attitude = attitude; }

        internal static void NextFrame()
        {
            s_PrevButton = s_Button;
            s_PrevPosition = s_Position;
            s_Button = s_NextButton;
            s_Position = s_NextPosition;
        }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
        /// <summary>
        /// Width and height can be set here and start at fixed values, whereas in Unity they are
        /// read-only and report the actual window size.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Ints;
        static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_Ints == null)
                {
                    s_Ints = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0) s_Ints[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                    }
                }
                return s_Ints;
            }
        }

        public static bool HasKey(string key) { return Ints.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Ints.TryGetValue(key, out v) ? v : defaultValue;
        }
        public static void SetInt(string key, int value) { Ints[key] = value; }
        public static void DeleteAll() { Ints.Clear(); Save(); }
        public static void Save() { File.WriteAllLines(FilePath, Ints.Select(p => p.Key + "=" + p.Value)); }

        /// <summary>Stand-in only: forgets what is in memory, so that the next read loads the file as a new start does.</summary>
        public static void Reload() { s_Ints = null; }
    }

    /// <summary>Files copied beside the program, found by their extension.</summary>
    static class ProjectFiles
    {
        static string[] s_Files;
        internal static IEnumerable<string> All(string extension)
        {
            if (s_Files == null) s_Files = Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories);
            return s_Files.Where(f => extension == null || f.EndsWith(extension, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class Resources
    {
        /// <summary>Loads an image under a Resources folder by its path without extension; null when there is none.</summary>
        public static Object Load(string path)
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            foreach (string f in ProjectFiles.All(null))
            {
                int at = f.LastIndexOf(sep + "Resources" + sep, StringComparison.Ordinal);
                if (at < 0) continue;
                // Adding 11 skips the separator, the word "Resources" and the next separator, e.g.
                // ".../Resources/ui/icon.png" gives "ui/icon.png".
                string rel = f.Substring(at + 11).Replace('\\', '/');
                string ext = Path.GetExtension(rel);
                // Only PNG and JPEG images are found, as a fresh Texture2D on each call, whereas
                // Unity loads any asset type and returns the same loaded object on repeated calls.
                if (ext.Length > 0 && rel.Substring(0, rel.Length - ext.Length) == path && (ext == ".png" || ext == ".jpg"))
                    return Texture2D.FromImageFile(f);
            }
            return null;
        }
    }

    public static class LayerMask
    {
        static List<string> s_Layers;

        public static int NameToLayer(string layerName)
        {
            if (s_Layers == null)
            {
                s_Layers = new List<string>();
                string file = ProjectFiles.All("TagManager.asset").FirstOrDefault();
                bool inLayers = false;
                foreach (string line in file == null ? new string[0] : File.ReadAllLines(file))
                {
                    if (line.Trim() == "layers:") { inLayers = true; continue; }
                    if (!inLayers) continue;
                    if (!line.TrimStart().StartsWith("-")) break;
                    s_Layers.Add(line.Trim().Substring(1).Trim());
                }
            }
            return string.IsNullOrEmpty(layerName) ? -1 : s_Layers.IndexOf(layerName);
        }
    }
}

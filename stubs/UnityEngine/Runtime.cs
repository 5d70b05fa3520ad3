// Stand-in for UnityEngine's Application, Debug, Input, Cursor, Random, LayerMask and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Engine-wide services: Debug prints to the console and raises the log events, Input makes
    /// keys and axes set beforehand visible for one frame, LayerMask reads layer names from a JSON
    /// file, and the inspector attributes carry no data.
    /// </summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string persistent;
    
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        public static bool isPlaying { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                persistent ??= Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set => persistent = value;
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        // Ends the engine loop.
        public static void Quit() => EngineLoop.IsRunning = false;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log, "");
        public static void LogWarning(object message) => Write(message, LogType.Warning, "Warning: ");
        public static void LogError(object message) => Write(message, LogType.Error, "Error: ");

        // Nothing is drawn without a renderer.
        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }

        static void Write(object message, LogType type, string prefix)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(prefix + text);
            Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        D = 100,
        E = 101,
        N = 110,
        P = 112,
        S = 115,
        W = 119
    }

    public static class Input
    {
        static HashSet<KeyCode> pressedNext = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static Dictionary<string, float> axesNext = new Dictionary<string, float>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        // Stand-in extra: the key is down (and held) during the next frame only.
        public static void PressKey(KeyCode key) => pressedNext.Add(key);

        // Stand-in extra: GetAxis(name) gives value during the next frame only.
        public static void SetAxis(string name, float value) => axesNext[name] = value;

        /// <summary>
        /// GetKeyDown and GetKey test the same set here, since a pressed key lasts a single frame;
        /// in Unity GetKeyDown is true only on the first frame of a hold.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKey(KeyCode key) => pressed.Contains(key);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        internal static void BeginFrame()
        {
            (pressed, pressedNext) = (pressedNext, pressed);
            (axes, axesNext) = (axesNext, axes);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            axes.Clear();
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Random
    {
        static readonly System.Random Rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive <= minInclusive ? minInclusive : Rng.Next(minInclusive, maxExclusive);
    }

    public struct LayerMask
    {
        static string[] layers;

        // Reads ProjectSettings/TagManager.json beside the program.
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.json");
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                var names = new List<string>();
                foreach (JsonElement e in doc.RootElement.GetProperty("layers").EnumerateArray())
                {
                    names.Add(e.GetString() ?? "");
                }
                layers = names.ToArray();
            }
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float min)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

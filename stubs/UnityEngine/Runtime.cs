// Stand-in for UnityEngine's Application, Debug, Input, Cursor, Random, LayerMask and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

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
    static string data;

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

    public static string dataPath
    {
        get => data ?? Path.Combine(AppContext.BaseDirectory, "Data");
        set => data = value;
    }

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
    Backspace = 8,
    Tab = 9,
    Return = 13,
    Escape = 27,
    Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273,
    DownArrow = 274,
    RightArrow = 275,
    LeftArrow = 276,
    LeftShift = 304,
    Mouse0 = 323,
    Mouse1 = 324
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

    public static float Range(float minInclusive, float maxInclusive) =>
        minInclusive + (float)Rng.NextDouble() * (maxInclusive - minInclusive);
}

public struct LayerMask
{
    static string loadedFrom;
    static string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

    // Reads ProjectSettings/TagManager.json beside the data folder, else beside the program.
    public static int NameToLayer(string layerName)
    {
        string file = Path.Combine(Application.dataPath, "..", "ProjectSettings", "TagManager.json");
        if (!File.Exists(file))
        {
            file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.json");
        }
        if (file != loadedFrom && File.Exists(file))
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            var names = new List<string>();
            foreach (JsonElement e in doc.RootElement.GetProperty("layers").EnumerateArray())
            {
                names.Add(e.GetString() ?? "");
            }
            layers = names.ToArray();
            loadedFrom = file;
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

    public SpaceAttribute(float height)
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

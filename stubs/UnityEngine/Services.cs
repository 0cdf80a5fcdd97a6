// Stand-in for the Unity engine, which is not rebuilt here: time, stored settings, scene requests,
// audio, screen, vibration, logging, the inspector attributes and WWW, kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine {
public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1;
}

/// <summary>Ints in memory, for the run of the program.</summary>
public static class PlayerPrefs {
    static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
    public static void SetInt(string key, int value) => ints[key] = value;
    public static void DeleteAll() => ints.Clear();
}

/// <summary>Records the scene asked for; the host decides what to load.</summary>
public static class Application {
    public static void LoadLevel(int index) => Engine.requestedScene = index.ToString();
    public static void LoadLevel(string name) => Engine.requestedScene = name;
}

public static class AudioListener {
    public static bool pause { get; set; }
}

public enum ScreenOrientation { Portrait, LandscapeLeft }
public static class Screen {
    public static ScreenOrientation orientation { get; set; }
}

/// <summary>No device here: vibrations are counted.</summary>
public static class Handheld {
    public static void Vibrate() => Engine.vibrations++;
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    public readonly Type requiredType;
    public RequireComponent(Type requiredType) { this.requiredType = requiredType; }
}
[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field)]
public sealed class TooltipAttribute : Attribute {
    public TooltipAttribute(string tooltip) { }
}

/// <summary>No network here: the request finishes on the next frame with 0 bytes.</summary>
public sealed class WWW {
    public WWW(string url) { }
    public bool isDone => true;
    public int bytesDownloaded => 0;
}
}

namespace UnityEngine.SceneManagement {
public static class SceneManager {
    public static void LoadScene(int sceneBuildIndex) => Engine.requestedScene = sceneBuildIndex.ToString();
}
}

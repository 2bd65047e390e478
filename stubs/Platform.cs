// Stand-in for Unity's platform classes (Input, PlayerPrefs, Application, Screen) and SceneManager; not the engine.
// The host sets what a player would: axes, buttons, keys, touches, the platform and the screen size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer, LinuxEditor, WindowsEditor }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public Touch(int fingerId, Vector2 position, TouchPhase phase) { this.fingerId = fingerId; this.position = position; this.phase = phase; }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> buttonsNext = new HashSet<string>(), buttonsNow = new HashSet<string>();
        static HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        public static bool GetButtonDown(string name) => buttonsNow.Contains(name);
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        /// <summary>Host: an axis keeps its value until set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>Host: the button counts as pressed for the next frame only.</summary>
        public static void PressButton(string name) => buttonsNext.Add(name);
        /// <summary>Host: the key counts as pressed for the next frame only.</summary>
        public static void PressKey(KeyCode key) => keysNext.Add(key);
        /// <summary>Host: the touches of the frames to come, until set again.</summary>
        public static void SetTouches(params Touch[] current) => touches = current;

        internal static void BeginFrame()
        {
            buttonsNow = buttonsNext; buttonsNext = new HashSet<string>();
            keysNow = keysNext; keysNext = new HashSet<KeyCode>();
        }
        internal static void EndFrame() { buttonsNow.Clear(); keysNow.Clear(); }
        internal static void Reset() { axes.Clear(); buttonsNext.Clear(); buttonsNow.Clear(); keysNext.Clear(); keysNow.Clear(); touches = new Touch[0]; }
    }

    /// <summary>Kept in memory only.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        /// <summary>Set by the host; a desktop player by default.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>True once a script has called Quit; the host decides what to do.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static int sleepTimeout;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => buildIndex >= 0 && buildIndex == Engine.loadedScene;
        public static bool operator ==(Scene a, Scene b) => a.buildIndex == b.buildIndex && a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => buildIndex;
    }

    /// <summary>The build list is what the host registered with Engine.AddScene. One scene is loaded at a time.</summary>
    public static class SceneManager
    {
        public static int sceneCount => Engine.loadedScene >= 0 ? 1 : 0;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int buildIndex) => Engine.RequestLoad(buildIndex);
        public static void LoadScene(string name) => Engine.RequestLoad(Engine.scenes.FindIndex(s => s.name == name));

        public static Scene GetSceneByBuildIndex(int buildIndex)
            => buildIndex >= 0 && buildIndex < Engine.scenes.Count ? new Scene { name = Engine.scenes[buildIndex].name, buildIndex = buildIndex } : new Scene { buildIndex = -1 };
        public static Scene GetSceneByName(string name) => GetSceneByBuildIndex(Engine.scenes.FindIndex(s => s.name == name));
        public static Scene GetActiveScene() => GetSceneByBuildIndex(Engine.activeScene);

        /// <summary>An index among the loaded scenes, not a build index.</summary>
        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= sceneCount) throw new ArgumentException("Index out of range: " + index);
            return GetSceneByBuildIndex(Engine.loadedScene);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) throw new ArgumentException("SetActiveScene failed: scene '" + scene.name + "' is not loaded");
            Engine.activeScene = scene.buildIndex;
            return true;
        }
    }
}

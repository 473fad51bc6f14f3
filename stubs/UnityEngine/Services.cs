// Stand-in of the Unity engine (not the engine itself): time, input, levels, logging, resources
// and layers, plus the Host class that a test or the example uses to play the engine's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only, not part of the engine's API: what the engine's host does. Reset the scene,
    /// run frames, set input, mark prefabs and register level loaders.
    /// </summary>
    public static class Host
    {
        internal static readonly Dictionary<string, Action> loaders = new Dictionary<string, Action>();
        static readonly List<string> levels = new List<string>();

        /// <summary>Exceptions thrown by scripts and errors logged, as the engine's console shows them.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            LayerMask.Reset();
            Resources.Reset();
            AudioSource.Reset();
            loaders.Clear();
            levels.Clear();
            Errors.Clear();
            QuitRequested = false;
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
            Application.targetFrameRate = -1;
            Cursor.visible = true;
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
            Random.InitState(0);
        }

        /// <summary>Runs one frame of the given length in seconds (unscaled).</summary>
        public static void Frame(float seconds = 0.02f) { Engine.Frame(seconds); }

        /// <summary>Runs frames of the given length until the given time has passed.</summary>
        public static void Run(float seconds, float frame = 0.02f)
        {
            for (int i = 0, n = (int)Math.Round(seconds / frame); i < n; i++) Engine.Frame(frame);
        }

        /// <summary>Objects made inside build come to life together at its end, as in a scene load.</summary>
        public static void Build(Action build) { Engine.Build(build); }

        /// <summary>Takes the object and its children out of the scene, as a prefab asset.</summary>
        public static GameObject MarkPrefab(GameObject go)
        {
            Engine.MarkPrefab(go);
            return go;
        }

        public static void RegisterLevel(string name, Action build)
        {
            loaders[name] = build;
            LevelIndex(name);
        }

        /// <summary>Loads a level now, as the end of a frame does after Application.LoadLevel.</summary>
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }

        internal static int LevelIndex(string name)
        {
            if (!levels.Contains(name)) levels.Add(name);
            return levels.IndexOf(name);
        }

        internal static string LevelName(int index) { return index >= 0 && index < levels.Count ? levels[index] : null; }

        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetButton(string name, bool held) { Set(Input.held, name, held); }
        public static void SetKey(KeyCode key, bool held) { Set(Input.held, "key:" + key, held); }
        public static void SetVisible(Renderer renderer, bool visible) { renderer.visible = visible; }

        static void Set(HashSet<string> set, string name, bool on)
        {
            if (on) set.Add(name); else set.Remove(name);
        }
    }

    public static class Time
    {
        static float scaledDelta;
        static double elapsed, realtime;
        internal static bool inFixedStep;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)elapsed; } }
        public static float realtimeSinceStartup { get { return (float)realtime; } }
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float seconds)
        {
            scaledDelta = seconds * timeScale;
            elapsed += scaledDelta;
            realtime += seconds;
        }

        internal static void Reset()
        {
            scaledDelta = 0f;
            elapsed = 0;
            realtime = 0;
            inFixedStep = false;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        G = 103
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> heldBefore = new HashSet<string>();
        static HashSet<string> down = new HashSet<string>();
        static bool cleared;

        public static float GetAxis(string name)
        {
            return !cleared && axes.TryGetValue(name, out float v) ? v : 0f;
        }

        public static bool GetButton(string name) { return !cleared && held.Contains(name); }
        public static bool GetButtonDown(string name) { return !cleared && down.Contains(name); }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown("key:" + key); }

        // Everything reads as released for the rest of the frame, and what is held now does not
        // count as pressed again.
        public static void ResetInputAxes()
        {
            cleared = true;
            heldBefore = new HashSet<string>(held);
        }

        internal static void BeginFrame()
        {
            down = new HashSet<string>(held.Except(heldBefore));
            heldBefore = new HashSet<string>(held);
            cleared = false;
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            heldBefore.Clear();
            down.Clear();
            cleared = false;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;

        // Takes effect at the end of the frame.
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static void LoadLevel(int index) { Engine.pendingLevel = Host.LevelName(index); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message)
        {
            Host.Errors.Add(message.ToString());
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // The placeholder of that name beside the game assembly; the extension gives the type.
        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object found)) return found;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            switch (Path.GetExtension(file))
            {
                case ".prefab": found = new GameObject(path, false); break;
                case ".wav": found = new AudioClip { name = path }; break;
                case ".ttf": found = new Font { name = path }; break;
            }
            if (!(found is null)) loaded[path] = found;
            return found;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        internal static void Reset() { loaded.Clear(); }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        // The engine's built-in layer names; any other name gets 8, 9, ... on first use.
        public static int NameToLayer(string name)
        {
            if (!layers.TryGetValue(name, out int layer))
                layers[name] = layer = Math.Max(7, layers.Values.Max()) + 1;
            return layer;
        }

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string name in names) mask |= 1 << NameToLayer(name);
            return mask;
        }

        internal static void Reset()
        {
            layers.Clear();
            layers["Default"] = 0;
            layers["TransparentFX"] = 1;
            layers["Ignore Raycast"] = 2;
            layers["Water"] = 4;
            layers["UI"] = 5;
        }

        static LayerMask() { Reset(); }
    }
}

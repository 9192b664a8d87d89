/*
 * Stand-in for the Unity engine (UnityEngine), which is not rebuilt here. It holds only what the
 * game calls: the value types, Random, Time, PlayerPrefs (kept as Key=Value lines in the file that
 * PLAYER_PREFS names, default player-prefs.txt), Application, Resources (text files under
 * Resources/ beside the program), Screen, Input, and GameObject with MonoBehaviour. Player is the
 * engine's frame loop, which the host (the example or a test) drives in place of Unity: it calls
 * Awake, Start, Update and OnApplicationPause as Unity does, and hands on the host's touches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public Vector2 normalized {
            get {
                float m = magnitude;
                return m > 0 ? new Vector2(x / m, y / m) : new Vector2(0, 0);
            }
        }

        public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public override string ToString() { return string.Format("({0}, {1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        public bool Contains(Vector2 point) {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color green { get { return new Color(0, 1, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) { _random = new System.Random(seed); }

        /// <summary>
        /// Unity's float Range can return max itself, but here NextDouble stays below 1, so the
        /// result lies in [min, max) and max is never reached.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

        /// <summary>The maximum is excluded, as in Unity.</summary>
        public static int Range(int min, int max) { return max > min ? _random.Next(min, max) : min; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> _values;

        static string FilePath {
            get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "player-prefs.txt"; }
        }

        static Dictionary<string, int> Values {
            get {
                if (_values == null) {
                    _values = new Dictionary<string, int>();
                    if (File.Exists(FilePath)) {
                        foreach (string line in File.ReadAllLines(FilePath)) {
                            string[] pair = line.Split('=');
                            int value;
                            if (pair.Length == 2 && int.TryParse(pair[1].Trim(), out value)) _values[pair[0].Trim()] = value;
                        }
                    }
                }
                return _values;
            }
        }

        internal static void Reload() { _values = null; }

        public static int GetInt(string key) {
            int value;
            return Values.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save() {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Values) lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Unity opens the address in a browser; this stub only prints it on a "[url]" line, which
        /// the tests read from the console.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

        /// <summary>Unity writes the player's preferences when the application quits.</summary>
        public static void Quit() {
            // Unlike Unity, which closes the player, this only saves the preferences and prints
            // "[quit]"; the process keeps running.
            PlayerPrefs.Save();
            Console.WriteLine("[quit]");
        }
    }

    public class TextAsset
    {
        public string text;
    }

    public static class Resources
    {
        public static TextAsset Load(string path) {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        /// <summary>
        /// The fullscreen argument is ignored here; width and height just take the new values at
        /// once.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
    }

    public class MonoBehaviour
    {
        public GameObject gameObject { get; internal set; }
        internal bool started;

        internal void Send(string message, params object[] args) {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(this, args);
        }
    }

    public class GameObject
    {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        public string name;

        public GameObject(string name) { this.name = name; }

        public T AddComponent<T>() where T : MonoBehaviour, new() {
            T component = new T();
            component.gameObject = this;
            behaviours.Add(component);
            component.Send("Awake");
            return component;
        }
    }

    /// <summary>
    /// The engine's frame loop, driven by the host. Not part of Unity's API: it stands where the
    /// player runs the scene.
    /// </summary>
    public static class Player
    {
        /// <summary>Unloads every object, as a fresh start of the player does, and reads the preferences again.</summary>
        public static void Reset() {
            GameObject.behaviours.Clear();
            PlayerPrefs.Reload();
        }

        /// <summary>One frame: Start for the behaviours that have not started, then Update for each.</summary>
        public static void Frame(float dt, params Touch[] touches) {
            Time.deltaTime = dt;
            // Unity smooths smoothDeltaTime over recent frames; this stub sets it to the raw frame
            // time.
            Time.smoothDeltaTime = dt;
            Input.touches = touches;
            List<MonoBehaviour> current = new List<MonoBehaviour>(GameObject.behaviours);
            foreach (MonoBehaviour behaviour in current) {
                if (!behaviour.started) {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in current) behaviour.Send("Update");
            Input.touches = new Touch[0];
        }

        public static void ApplicationPause(bool paused) {
            foreach (MonoBehaviour behaviour in new List<MonoBehaviour>(GameObject.behaviours)) {
                behaviour.Send("OnApplicationPause", paused);
            }
        }
    }
}

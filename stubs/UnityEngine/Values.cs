/*
 * Stand-in for Unity's value types and static services (not the real engine): vectors, rects and
 * colours, Mathf, Random, Time, Screen, Camera, Input, Application, QualitySettings, GUI and Debug.
 * Application reads its settings from environment variables (see the README).
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            return Vector3.MoveTowards(current, target, maxDistanceDelta);
        }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dist = Distance(current, target);
            if (dist <= maxDistanceDelta || dist == 0) return target;
            return current + (target - current) * (maxDistanceDelta / dist);
        }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Resolution { public int width, height; }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        /// <summary>Int range, max exclusive; an empty range gives min, as Unity's does.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// Unity's float Range includes max; here NextDouble stays below 1, so max itself is never
        /// returned.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
        public static float realtimeSinceStartup { get { return Engine.time; } }
        public static float timeSinceLevelLoad { get { return Engine.time - Engine.levelLoadTime; } }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; } = new Camera();
        /// <summary>
        /// Both conversions return the point unchanged in this stub, where Unity maps it through
        /// the camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public static class Input
    {
        internal static bool down;
        /// <summary>
        /// Both ignore the button and read one shared flag, so unlike Unity the Down form stays
        /// true as long as the flag is set, not just on the frame of the press.
        /// </summary>
        public static bool GetMouseButton(int button) { return down; }
        public static bool GetMouseButtonDown(int button) { return down; }
    }

    public enum SystemLanguage { Belarusian, English, French, German, Italian, Russian, Spanish, Ukrainian, Unknown }
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Always Android here, whatever the host; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return Environment.GetEnvironmentVariable("GAME_APP_ID") ?? "com.example.cauldron"; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "be": return SystemLanguage.Belarusian;
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "uk": return SystemLanguage.Ukrainian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>GAME_OFFLINE=1 forces "not reachable", 0 forces reachable; else the machine's interfaces tell.</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("GAME_OFFLINE");
                bool up = setting == "1" ? false : setting == "0" || NetworkInterface.GetAllNetworkInterfaces()
                    .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// Only records the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Record("url: " + url); }
    }

    public static class QualitySettings
    {
        public static int level;
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
        /// <summary>
        /// Draws nothing and never reports a click, where Unity's immediate-mode Button returns
        /// true on the frame it is clicked.
        /// </summary>
        public static bool Button(Rect position, string text, string style) { return false; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Record("log: " + message); }
        public static void LogError(object message) { Engine.Record("log: " + message); }
    }
}

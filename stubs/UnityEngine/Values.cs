// Stand-in for the Unity engine's value types and services (Vector3, Color, Rect, Mathf, Debug,
// Time, Screen) and its asset types; the engine is not rebuilt.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(float px, float py) { return px >= x && px < x + width && py >= y && py < y + height; }
        /// <summary>
        /// Prints whole pixels as "(x, y, wxh)", unlike Unity's Rect, which names each field with
        /// two decimals.
        /// </summary>
        public override string ToString() { return string.Format("({0:0}, {1:0}, {2:0}x{3:0})", x, y, width, height); }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
        public static float InverseLerp(float a, float b, float value)
        {
            return a == b ? 0f : Math.Clamp((value - a) / (b - a), 0f, 1f);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error rather than to Unity's console and log.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    /// <summary>There is no real screen: the host sets its size and density.</summary>
    public static class Screen
    {
        public static int width, height;
        public static float dpi;
    }

    public class Texture : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }
    public class Coroutine { }
    public class WWW { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>
        /// No sound plays here: isPlaying turns on when Play has a clip and never clears, unlike
        /// Unity, where it turns off when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }
}

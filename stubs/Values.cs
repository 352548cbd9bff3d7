// Stand-in for the Unity engine: the values and services that the game's scripts in src/ use, and
// no more. It is not Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? new Vector3(x / magnitude, y / magnitude, z / magnitude) : new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>A 2D game turns about z only, so only the z angle, in degrees, is kept.</summary>
    public struct Quaternion
    {
        internal float angle;

        public Vector3 eulerAngles => new Vector3(0, 0, angle);

        /// <summary>
        /// Only z is kept here, and x and y are ignored; Unity's Quaternion.Euler builds a full
        /// rotation from all three angles.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public enum KeyCode { Return, Escape, P, KeypadEnter, UpArrow, DownArrow, RightArrow, LeftArrow, Joystick1Button0, Joystick1Button7 }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer, LinuxEditor }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>Scaled time at the start of this frame.</summary>
        public static float time => (float)Engine.time;
        public static float realtimeSinceStartup => (float)Engine.realtime;
    }

    public static class Input
    {
        /// <summary>True in the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        /// <summary>
        /// An unknown axis gives 0 in this stub, while Unity throws an ArgumentException for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float v) ? v : 0;
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "football");

        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsLinux() ? RuntimePlatform.LinuxPlayer : RuntimePlatform.OSXPlayer;

        /// <summary>A folder on this machine; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            // Unity's persistentDataPath is read-only; this stub lets the host set it.
            set => dataPath = value;
        }

        /// <summary>Asks the host to stop.</summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
    }

    public static class Resources
    {
        /// <summary>The asset the host registered under that path, null for any other.</summary>
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) ? o : null;
    }

    public class Display
    {
        public static Display[] displays = { new Display() };

        /// <summary>The size the host sets.</summary>
        public int renderingWidth { get; set; } = 1920;
        public int renderingHeight { get; set; } = 1080;
    }

    public static class QualitySettings
    {
        internal static int level = 3;

        public static int GetQualityLevel() => level;
        public static void IncreaseLevel() => level = Math.Min(level + 1, 5);
        public static void DecreaseLevel() => level = Math.Max(level - 1, 0);
    }

    public class WaitForSeconds
    {
        /// <summary>
        /// The seconds are ignored in this stub; in Unity a coroutine yielding this waits that many
        /// scaled seconds.
        /// </summary>
        public WaitForSeconds(float seconds) { }
    }
}

// Stand-in for the Unity engine (UnityEngine): maths, clock, log, application and device facts, keys,
// resources, audio, camera and canvas parts, player prefs, and the namespaces the scripts name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(float d, Vector3 a) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new(1, 1, 1);
        public static Color red => new(1, 0, 0);
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            var hex = htmlString.TrimStart('#');
            if (hex.Length == 6) hex += "FF";
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, null, out var v)) return false;
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Time
    {
        static readonly Stopwatch Clock = Stopwatch.StartNew();

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Write("", message);

        public static void LogError(object message) => Write("Error: ", message);

        static void Write(string kind, object message)
        {
            EngineHost.Log.Add(kind + message);
            Console.WriteLine(kind + message);
        }
    }

    public enum SystemLanguage
    {
        Arabic,
        English,
        French,
        German,
        Spanish,
        Unknown
    }

    public static class Application
    {
        /// <summary>The game library, whose build file names its version, product and company.</summary>
        static Assembly Game => Assembly.Load("Game");

        public static string version => Game.GetCustomAttribute<AssemblyInformationalVersionAttribute>()!.InformationalVersion.Split('+')[0];
        public static string productName => Game.GetCustomAttribute<AssemblyProductAttribute>()!.Product;
        public static string companyName => Game.GetCustomAttribute<AssemblyCompanyAttribute>()!.Company;
        public static string unityVersion => "engine stand-in";
        public static int targetFrameRate { get; set; }

        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
            {
                "ar" => SystemLanguage.Arabic,
                "en" => SystemLanguage.English,
                "fr" => SystemLanguage.French,
                "de" => SystemLanguage.German,
                "es" => SystemLanguage.Spanish,
                _ => SystemLanguage.Unknown
            };

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static string graphicsDeviceName => "none";
        public static string deviceModel => RuntimeInformation.OSArchitecture.ToString();
        public static string deviceName => Environment.MachineName;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static int graphicsMemorySize => 0;
    }

    public enum KeyCode
    {
        Return,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.Keys.Contains(key);
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        MiddleCenter
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size from a PNG's header; false for data that is not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture, name = texture.name };
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Loaded = new();
        static readonly (string ext, Type type)[] Kinds = { (".json", typeof(TextAsset)), (".txt", typeof(TextAsset)), (".png", typeof(Sprite)), (".wav", typeof(AudioClip)) };

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        static Object Load(string path, Type type)
        {
            foreach (var (ext, kind) in Kinds.Where(k => type.IsAssignableFrom(k.type)))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (Loaded.TryGetValue(file, out var asset)) return asset;
                if (!File.Exists(file)) continue;
                asset = kind == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) } : (Object)Activator.CreateInstance(kind);
                asset.name = Path.GetFileName(path);
                return Loaded[file] = asset;
            }
            return null;
        }
    }

    /// <summary>Values kept in one file (UNITY_STUB_PREFS, else PlayerPrefs.json beside the build), so
    /// a second start sees them.</summary>
    public static class PlayerPrefs
    {
        static readonly string File = Environment.GetEnvironmentVariable("UNITY_STUB_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static readonly Dictionary<string, string> Values =
            System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public static class Random
    {
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public class PlayableDirector : Behaviour
    {
        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;
    }
}

namespace Unity.Mathematics
{
    public static class math
    {
        public static float abs(float x) => Math.Abs(x);
    }
}

namespace Unity.Collections
{
    internal static class Names
    {
    }
}

namespace TMPro
{
    internal static class Names
    {
    }
}

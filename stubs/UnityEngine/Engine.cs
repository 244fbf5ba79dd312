// Stand-in for the Unity engine (not Unity itself): the engine services the game's scripts call.
// Nothing is drawn or played: textures keep their PNG bytes, the mixer and the listener keep their values.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    // What the device reports; the host sets it.
    public static class Application
    {
        /// <summary>
        /// Settable here so the host can choose it, while in Unity persistentDataPath is read-only.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; } = "Android OS 9 / API-28";
    }

    // Kept in a file under persistentDataPath, written on every change, so a value survives a restart.
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static JObject prefs;

        static JObject Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                // The file is reloaded whenever persistentDataPath changes. Unity's PlayerPrefs
                // does not depend on that path.
                if (path != loadedFrom)
                {
                    loadedFrom = path;
                    prefs = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key)
        {
            return Prefs[key] != null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return (int?)Prefs[key] ?? defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return (string)Prefs[key] ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void Save()
        {
            JObject values = Prefs;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(loadedFrom, values.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] extensions = { ".json", ".txt", ".xml" };

        /// <summary>
        /// Finds only text files in EngineHost.ResourceFolders and returns TextAssets. Unity's
        /// Resources.Load returns any asset type from Resources folders.
        /// </summary>
        public static Object Load(string path)
        {
            foreach (string folder in EngineHost.ResourceFolders)
            {
                foreach (string extension in extensions)
                {
                    string file = Path.Combine(folder, path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                    }
                }
            }
            return null;
        }

        public static Object Load(string path, Type type)
        {
            Object found = Load(path);
            return type.IsInstanceOfType(found) ? found : null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // Newtonsoft matches member names regardless of case and fills properties too.
            // JsonUtility matches case-sensitively and fills serializable fields only.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class AudioListener
    {
        static bool paused;

        public static bool pause
        {
            get { return paused; }
            set
            {
                if (paused != value)
                {
                    Debug.Log(value ? "Audio paused" : "Audio resumed");
                }
                paused = value;
            }
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }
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

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Reads a PNG's size from its header and keeps its bytes; no pixels are decoded.
    public class Texture2D : Texture
    {
        byte[] png;

        /// <summary>
        /// format and mipChain are ignored and no pixels are allocated, unlike in Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data)
        {
            // Accepts PNG only, while Unity also decodes JPG. The size is read from the IHDR
            // chunk: after the 8-byte signature and the chunk's length and type, width starts at
            // byte 16 and height at byte 20.
            if (data == null || data.Length < 24 || Encoding.ASCII.GetString(data, 1, 3) != "PNG")
            {
                return false;
            }
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            png = data;
            return true;
        }

        static int BigEndian(byte[] data, int at)
        {
            return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
        }

        public byte[] EncodeToPNG()
        {
            // Returns the loaded bytes, or null if none were loaded, while Unity encodes the
            // texture's pixels.
            return png;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Texture> textures = new System.Collections.Generic.Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
            Debug.Log("Material " + this.name + " " + name + " = " + value);
        }

        public Texture GetTexture(string name)
        {
            Texture found;
            return textures.TryGetValue(name, out found) ? found : null;
        }
    }

    // A real download: http(s) through HttpClient, file:// from disk. Done no sooner than the next frame.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> download;
        readonly int frame;

        public WWW(string url)
        {
            frame = Time.frameCount;
            download = url.StartsWith("file://") ? ReadFile(url) : client.GetByteArrayAsync(url);
        }

        static Task<byte[]> ReadFile(string url)
        {
            try
            {
                return Task.FromResult(File.ReadAllBytes(new Uri(url).LocalPath));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        public bool isDone
        {
            get { return download.IsCompleted && Time.frameCount > frame; }
        }

        public string error
        {
            get { return isDone && !download.IsCompletedSuccessfully ? download.Exception.InnerException.Message : null; }
        }

        public byte[] bytes
        {
            get { return isDone && download.IsCompletedSuccessfully ? download.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose aborts a download still in progress.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> values = new System.Collections.Generic.Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            float old;
            if (!values.TryGetValue(name, out old) || old != value)
            {
                Debug.Log("AudioMixer " + name + " = " + value);
            }
            values[name] = value;
            // Always returns true here. Unity returns false when no exposed parameter has that
            // name.
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}

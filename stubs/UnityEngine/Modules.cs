// Stand-in for the Unity engine (namespace UnityEngine): time, input, 2D bodies and contacts, audio,
// rendering objects without a renderer, resources, player prefs and the application. Only the
// members that the game's scripts and the host use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// 60 frames a second; game time is scaled by timeScale, the unscaled delta is not.
    /// </summary>
    public static class Time
    {
        public const float kFrame = 1f / 60f;

        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return kFrame; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get { return time; } }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = 0;
            time = 0;
        }

        internal static void Advance()
        {
            deltaTime = kFrame * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode
    {
        D,
        Space,
        Escape,
        LeftArrow,
        RightArrow,
        LeftShift
    }

    /// <summary>
    /// Answers what the host holds this frame.
    /// </summary>
    public static class Input
    {
        private static Dictionary<KeyCode, int> sHoldFrames = new Dictionary<KeyCode, int>();
        private static HashSet<KeyCode> sNow = new HashSet<KeyCode>();
        private static HashSet<KeyCode> sBefore = new HashSet<KeyCode>();

        /// <summary>
        /// Holds a key for the next __frames frames.
        /// </summary>
        public static void Hold(KeyCode __key, int __frames)
        {
            sHoldFrames[__key] = __frames;
        }

        internal static void Reset()
        {
            sHoldFrames.Clear();
            sNow.Clear();
            sBefore.Clear();
        }

        internal static void Advance()
        {
            sBefore = sNow;
            sNow = new HashSet<KeyCode>(sHoldFrames.Where(p => p.Value > 0).Select(p => p.Key));
            foreach (KeyCode lKey in sNow)
                sHoldFrames[lKey]--;
        }

        public static bool GetKey(KeyCode __key) { return sNow.Contains(__key); }
        public static bool GetKeyDown(KeyCode __key) { return sNow.Contains(__key) && !sBefore.Contains(__key); }
        public static bool GetKeyUp(KeyCode __key) { return sBefore.Contains(__key) && !sNow.Contains(__key); }
    }

    public static class LayerMask
    {
        private static Dictionary<string, int> sLayers = new Dictionary<string, int> { { "Default", 0 } };

        /// <summary>
        /// "Default" is 0; other names get numbers from 8 on, in the order they are first asked for.
        /// </summary>
        public static int NameToLayer(string __name)
        {
            if (!sLayers.ContainsKey(__name))
                sLayers[__name] = 7 + sLayers.Count;
            return sLayers[__name];
        }
    }

    /// <summary>
    /// No simulation: contacts come from the host, which asks whether two layers ignore each other.
    /// </summary>
    public static class Physics2D
    {
        internal static HashSet<(int, int)> sIgnored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int __layer1, int __layer2, bool __ignore)
        {
            if (__ignore)
            {
                sIgnored.Add((__layer1, __layer2));
                sIgnored.Add((__layer2, __layer1));
            }
            else
            {
                sIgnored.Remove((__layer1, __layer2));
                sIgnored.Remove((__layer2, __layer1));
            }
        }

        public static bool GetIgnoreLayerCollision(int __layer1, int __layer2)
        {
            return sIgnored.Contains((__layer1, __layer2));
        }
    }

    /// <summary>
    /// No gravity or integration: a force changes the velocity by force / mass over one fixed step.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public float inertia;

        public float mass = 1;

        public void AddForce(Vector2 __force)
        {
            velocity = velocity + __force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collision2D(Collider2D __collider)
        {
            collider = __collider;
        }

        public Collider2D collider { get; private set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the nearest enabled BoxCollider on a layer in __layerMask that the ray, cast along
        /// z, meets within __distance. The box takes its size from the collider and the object's
        /// scale.
        /// </summary>
        public static bool Raycast(Ray __ray, out RaycastHit __hit, float __distance, int __layerMask)
        {
            __hit = new RaycastHit();
            float lBest = float.MaxValue;
            foreach (GameObject lObject in Engine.objects)
            {
                BoxCollider lBox = lObject.GetComponent<BoxCollider>();
                if (lBox == null || !lBox.enabled || !lObject.activeInHierarchy || (__layerMask & (1 << lObject.layer)) == 0)
                    continue;
                Vector3 lCentre = lObject.transform.position;
                Vector3 lScale = lObject.transform.localScale;
                float lHalfX = Math.Abs(lBox.size.x * lScale.x) / 2, lHalfY = Math.Abs(lBox.size.y * lScale.y) / 2;
                float lDepth = lCentre.z - Math.Abs(lBox.size.z * lScale.z) / 2 - __ray.origin.z;
                if (Math.Abs(__ray.origin.x - lCentre.x) > lHalfX || Math.Abs(__ray.origin.y - lCentre.y) > lHalfY)
                    continue;
                if (lDepth < 0 || lDepth > __distance || lDepth >= lBest)
                    continue;
                lBest = lDepth;
                __hit.point = new Vector3(__ray.origin.x, __ray.origin.y, __ray.origin.z + lDepth);
            }
            return lBest != float.MaxValue;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 1;

        public float farClipPlane = 1000;

        /// <summary>
        /// Orthographic: the screen point maps onto the view rectangle around the camera, looking
        /// along +z.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 __position)
        {
            float lHeight = orthographicSize * 2, lWidth = lHeight * Screen.width / Screen.height;
            Vector3 lCamera = transform.position;
            Ray lRay = new Ray();
            lRay.origin = new Vector3(lCamera.x + (__position.x / Screen.width - 0.5f) * lWidth, lCamera.y + (__position.y / Screen.height - 0.5f) * lHeight, lCamera.z);
            return lRay;
        }
    }

    public static class Screen
    {
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
    }

    public static class RenderSettings
    {
        public static float fogEndDistance;
    }

    public class Material : Object
    {
        private Dictionary<string, object> mValues = new Dictionary<string, object>();

        public Material(string __name)
        {
            name = __name;
        }

        public void SetFloat(string __property, float __value) { mValues[__property] = __value; }
        public void SetColor(string __property, Color __value) { mValues[__property] = __value; }
        public void SetTextureOffset(string __property, Vector2 __value) { mValues[__property + "_ST"] = __value; }

        /// <summary>
        /// The name and each value set on it (a texture offset under the property's "_ST").
        /// </summary>
        public override string ToString()
        {
            string lText = name;
            foreach (KeyValuePair<string, object> lValue in mValues)
            {
                object lSet = lValue.Value;
                float[] lParts = lSet is Color ? new[] { ((Color)lSet).r, ((Color)lSet).g, ((Color)lSet).b, ((Color)lSet).a }
                    : lSet is Vector2 ? new[] { ((Vector2)lSet).x, ((Vector2)lSet).y } : new[] { (float)lSet };
                lText += ", " + lValue.Key + " " + string.Join(" ", lParts.Select(f => f.ToString("F2", System.Globalization.CultureInfo.InvariantCulture)));
            }
            return lText;
        }
    }

    /// <summary>
    /// Draws nothing: there is no renderer. It keeps its material and whether it is enabled.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;

        public Material material;
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        public Texture2D(int __width, int __height, TextureFormat __format, bool __mipmap)
        {
        }

        public void ReadPixels(Rect __source, int __destX, int __destY)
        {
        }

        public void Apply()
        {
        }
    }

    /// <summary>
    /// No sound: Play prints the name of the object that plays, and "muted" when it is muted.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public bool mute;

        public float volume = 1;

        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + name + (mute ? " (muted)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        private static Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Takes a built hierarchy out of the scene and serves it as the prefab at __path.
        /// </summary>
        public static void Register(string __path, GameObject __prefab)
        {
            sPrefabs[__path] = Engine.Prefab(__prefab);
        }

        /// <summary>
        /// Text assets come from the Resources folder beside the program, whatever the file's
        /// extension; game objects from the registered prefabs.
        /// </summary>
        public static Object Load(string __path, Type __type)
        {
            if (__type == typeof(GameObject))
                return sPrefabs.ContainsKey(__path) ? sPrefabs[__path] : null;
            string lFolder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(__path));
            string lFile = Directory.Exists(lFolder) ? Directory.GetFiles(lFolder, Path.GetFileName(__path) + ".*").FirstOrDefault() : null;
            if (lFile == null)
                return null;
            TextAsset lAsset = new TextAsset();
            lAsset.name = Path.GetFileName(__path);
            lAsset.text = File.ReadAllText(lFile);
            return lAsset;
        }

        public static T Load<T>(string __path) where T : Object
        {
            return Load(__path, typeof(T)) as T;
        }
    }

    /// <summary>
    /// Kept in a JSON file at path (a setting of the host); Save and quitting write it.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.json";

        internal static Dictionary<string, string> sValues;

        private static Dictionary<string, string> values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return sValues;
            }
        }

        public static string GetString(string __key, string __defaultValue)
        {
            string lValue;
            return values.TryGetValue(__key, out lValue) ? lValue : __defaultValue;
        }

        public static void SetString(string __key, string __value)
        {
            values[__key] = __value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                    return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// The host ends after this frame, once every object has had OnApplicationQuit.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.quitRequested = true;
        }

        public static void OpenURL(string __url)
        {
            Console.WriteLine("open url: " + __url);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// The host runs as a development build, as the editor does; a release build sets false.
        /// </summary>
        public static bool isDebugBuild = true;

        public static void Log(object __message)
        {
            Console.WriteLine(__message);
        }

        public static void LogError(object __message)
        {
            Console.WriteLine("error: " + __message);
        }

        public static void DrawLine(Vector3 __start, Vector3 __end, Color __color, float __duration)
        {
        }
    }
}

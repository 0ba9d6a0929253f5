// Stand-in for the Unity engine (not Unity itself): transforms, math, assets, PlayerPrefs, Resources, input,
// camera, plain physics and the other services the game's scripts call, each doing the plain thing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Plain in-memory imitations of Unity types, fed by a host that registers assets and sets
    /// pointer input. Here position is the world position, and SetParent leaves it unchanged even
    /// when worldPositionStays is false, unlike Unity, which then keeps the local position instead.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> m_Children = new List<Transform>();
        internal Transform m_Parent;
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return m_Parent; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (was != gameObject.activeInHierarchy) Engine.activeChanged(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchoredPosition;
        public Rect rect = new Rect(0f, 0f, 1080f, 1920f);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) rect.width = size; else rect.height = size;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        /// <summary>
        /// NextDouble stays below 1, so 1 and the upper end of Range never come back here, unlike
        /// Unity, where both can.
        /// </summary>
        public static float value { get { return (float)s_Random.NextDouble(); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer whatever the machine, unlike Unity, which reports the real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;
        public static string bundleIdentifier = "com.example.game";
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    /// Kept in a JSON file, written on every Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string s_Path = "playerprefs.json";

        /// Names the file the values are kept in and reads it.
        public static void open(string path)
        {
            s_Path = path;
            s_Values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
        }

        static Dictionary<string, JsonElement> values { get { if (s_Values == null) open(s_Path); return s_Values; } }

        static void set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Values));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement v;
            return values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement v;
            return values.TryGetValue(key, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        /// <summary>
        /// Each Set rewrites the whole JSON file at once, unlike Unity, which writes stored prefs
        /// on Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
    }

    public class ScriptableObject : Object { }
    public class Material : Object { }
    public class Sprite : Object { }
    public class TextAsset : Object { public string text; }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Does nothing here, unlike Unity, where ReadPixels copies screen pixels into the texture
        /// and Apply uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    /// Stands in for the phone's camera: it "plays" a 1280x720 picture.
    public class WebCamTexture : Texture
    {
        public WebCamTexture() { name = "WebCamTexture"; width = 1280; height = 720; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// True on every frame while playing, unlike Unity, where it is true only on frames that
        /// brought a new camera image.
        /// </summary>
        public bool didUpdateThisFrame { get { return isPlaying; } }
        public void Play() { isPlaying = true; Console.WriteLine("[Camera] play"); }
        public void Stop() { isPlaying = false; Console.WriteLine("[Camera] stop"); }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Stays true from Play until Stop, unlike Unity, where it turns false once a non-looping
        /// clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { if (clip == null) return; isPlaying = true; Console.WriteLine("[Audio] play " + clip.name); }
        public void Stop() { if (isPlaying) Console.WriteLine("[Audio] stop " + clip.name); isPlaying = false; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// The host registers a prefab under its path; it leaves the scene and becomes an asset.
        public static void register(string path, GameObject prefab)
        {
            markAsset(prefab);
            s_Loaded[path] = prefab;
        }

        static void markAsset(GameObject g)
        {
            g.m_Asset = true;
            foreach (Transform child in g.transform) markAsset(child.gameObject);
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o;
            if (!s_Loaded.TryGetValue(path + ":" + typeof(T).Name, out o) && !s_Loaded.TryGetValue(path, out o))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file + ".json"))
                    o = (Object)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), typeof(T), new JsonSerializerOptions { IncludeFields = true });
                else if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
                    o = new Sprite();
                if (o == null) return null;
                // The asset takes its load path as its name here, unlike Unity, which keeps the
                // asset's own name.
                o.name = path;
                s_Loaded[path + ":" + typeof(T).Name] = o;
            }
            return o as T;
        }
    }

    /// The host sets the pointer: press, position and release of the first mouse button or finger.
    public static class Input
    {
        static bool s_Pressed, s_WasPressed;
        public static Vector3 mousePosition;
        public static void setMouse(Vector3 position, bool pressed) { mousePosition = position; s_Pressed = pressed; }
        internal static void endFrame() { s_WasPressed = s_Pressed; }
        /// <summary>
        /// Only button 0 is ever reported here, while Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Pressed && !s_WasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Pressed && s_WasPressed; }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    /// An orthographic camera looking along +z: orthographicSize world units from the middle to the top of the screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 9.6f;
        /// <summary>
        /// The first Camera found, with no tag check, unlike Unity, which picks an enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward); }
    }

    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic, useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) force = force / mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force = force * Time.fixedDeltaTime;
            // Changes velocity at once, unlike Unity, which applies added forces at the next
            // physics step.
            velocity += force;
        }
    }

    /// A box of size around its object's position (a sphere is taken as the box around it).
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
        public bool enabled = true;

        internal bool overlaps(Collider o)
        {
            Vector3 d = transform.position - o.transform.position;
            return Math.Abs(d.x) * 2 < size.x + o.size.x && Math.Abs(d.y) * 2 < size.y + o.size.y && Math.Abs(d.z) * 2 < size.z + o.size.z;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        static Collider[] colliders()
        {
            return Engine.sceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            foreach (Collider c in colliders())
            {
                Vector3 d = c.transform.position - ray.origin;
                // The ray's direction is ignored and the ray is taken to run along +z from its
                // origin, unlike Unity, which follows the direction.
                if (Math.Abs(d.x) * 2 > c.size.x || Math.Abs(d.y) * 2 > c.size.y || d.z < 0) continue;
                if (hit.collider == null || d.z < hit.point.z - ray.origin.z)
                    hit = new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z) };
            }
            return hit.collider != null;
        }

        /// One fixed step: free rigidbodies fall and move; colliders that start to overlap are told so.
        internal static void step()
        {
            float dt = Time.fixedDeltaTime;
            Collider[] all = colliders();
            foreach (Rigidbody r in all.Select(c => c.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic).Distinct())
            {
                if (r.useGravity) r.velocity += gravity * dt;
                r.transform.position += r.velocity * dt;
            }
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
                    if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic) || !a.overlaps(b)) continue;
                    touching.Add((a, b));
                    if (s_Touching.Contains((a, b))) continue;
                    tell(a, b);
                    tell(b, a);
                }
            s_Touching = touching;
        }

        static void tell(Collider self, Collider other)
        {
            if (self.m_Destroyed || !self.gameObject.activeInHierarchy) return;
            foreach (Behaviour b in self.GetComponents<Behaviour>())
            {
                if (self.isTrigger || other.isTrigger) Engine.send(b, "OnTriggerEnter", other);
                else Engine.send(b, "OnCollisionEnter", new Collision { collider = other });
            }
        }
    }
}

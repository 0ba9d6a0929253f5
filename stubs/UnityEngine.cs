// Stand-in for the Unity engine (not Unity itself): objects, components, the life cycle, coroutines, Invoke,
// Instantiate and the frame loop, with only the members that the game's scripts call and no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name;
        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed, bNull = b is null || b.m_Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns only the name; Unity's Object.ToString adds the type in parentheses after it.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original); }
        /// <summary>
        /// The delay t is ignored and the object is marked destroyed at once, so == null is already
        /// true on the next line; Unity destroys after t seconds, and not before the current update
        /// loop ends.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) { Engine.destroy(obj); }
        public static T FindObjectOfType<T>() where T : Object
        {
            // Also searches objects that are inactive, which Unity's FindObjectOfType skips.
            return Engine.sceneObjects().SelectMany(g => g.m_Components).OfType<T>().FirstOrDefault();
        }
        internal object clone() { return MemberwiseClone(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_Active = true, m_Asset;
        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform here; Unity gives a plain GameObject a Transform.
            transform = new RectTransform { gameObject = this };
            m_Components.Add(transform);
            Engine.s_Objects.Add(this);
        }

        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy { get { return m_Active && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) Engine.activeChanged(this);
        }

        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return m_Components.OfType<T>().ToArray(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            m_Components.Add(c);
            if (c is Behaviour b && activeInHierarchy) Engine.wake(b);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Awoken, m_Started;
        bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_Awoken && gameObject.activeInHierarchy) Engine.send(this, value ? "OnEnable" : "OnDisable"); }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy && !gameObject.m_Asset && Engine.s_Loaded; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = this, m_Routine = routine };
            Engine.s_Coroutines.Add(c);
            c.step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.s_Coroutines) if (c.m_Owner == this) c.m_Done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.s_Invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => Engine.send(this, methodName)));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal object m_Wait;
        internal float m_Until;
        internal int m_Frame = -1;
        internal bool m_Done;

        internal void step()
        {
            if (m_Done || m_Frame == Time.frameCount) return;
            // A WaitForEndOfFrame is treated like null and resumes on the next frame; Unity
            // resumes it at the end of the same frame.
            if (m_Wait is WaitForSeconds && Time.time < m_Until) return;
            if (m_Wait is Coroutine c && !c.m_Done) return;
            m_Frame = Time.frameCount;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Engine.report(e); more = false; }
            if (!more) { m_Done = true; return; }
            m_Wait = m_Routine.Current;
            if (m_Wait is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
            if (m_Wait is IEnumerator nested) m_Wait = m_Owner.StartCoroutine(nested);
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime stays at 1/30 s, and Time.time moves only by that step in Engine.frame,
        /// whatever real time passes; in Unity both follow the measured frame time.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 30f;
        /// <summary>
        /// Equal to deltaTime here; in Unity the fixed step is a separate setting, 0.02 s by
        /// default.
        /// </summary>
        public static float fixedDeltaTime { get { return deltaTime; } }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }

    /// The host's side of the engine: it builds a scene, calls load(), then frame() about 30 times a second.
    public static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<float, Action>> s_Invokes = new List<KeyValuePair<float, Action>>();
        internal static bool s_Loaded;
        static string s_PendingScene;
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        /// Builds the named scene's objects; set by the host, called again by SceneManager.LoadScene.
        public static Action<string> sceneBuilder;
        /// Every exception a script threw (Unity logs them and goes on).
        public static List<Exception> exceptions = new List<Exception>();

        public static IEnumerable<GameObject> sceneObjects()
        {
            return s_Objects.Where(g => !g.m_Destroyed && !g.m_Asset).ToArray();
        }

        /// Drops the scene and builds the named one through sceneBuilder.
        public static void loadScene(string name)
        {
            foreach (GameObject g in s_Objects.Where(g => !g.m_Asset).ToArray()) markDestroyed(g);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Loaded = false;
            sceneBuilder(name);
            s_Loaded = true;
            foreach (GameObject g in sceneObjects()) if (g.activeInHierarchy) foreach (Behaviour b in g.GetComponents<Behaviour>()) wake(b);
        }

        internal static void requestScene(string name) { s_PendingScene = name; }

        public static void frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in behaviours()) if (!b.m_Awoken) wake(b);
            foreach (Behaviour b in behaviours()) if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; send(b, "Start"); }
            // FixedUpdate runs exactly once per frame, before physics and Update; Unity runs it
            // zero or more times per frame on its own fixed step.
            foreach (Behaviour b in behaviours()) if (b.m_Started) send(b, "FixedUpdate");
            Physics.step();
            foreach (Behaviour b in behaviours()) if (b.m_Started) send(b, "Update");
            foreach (KeyValuePair<float, Action> i in s_Invokes.ToArray())
            {
                if (i.Key > Time.time) continue;
                s_Invokes.Remove(i);
                i.Value();
            }
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                // A coroutine stops here when its owner is only disabled; Unity keeps it running
                // until the GameObject is deactivated or the owner is destroyed.
                if (c.m_Owner.m_Destroyed || !c.m_Owner.isActiveAndEnabled) c.m_Done = true;
                c.step();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
            Input.endFrame();
            if (s_PendingScene != null)
            {
                string name = s_PendingScene;
                s_PendingScene = null;
                loadScene(name);
            }
        }

        /// OnApplicationPause(pause) to every active behaviour, as a phone sends when the app is left or resumed.
        public static void pause(bool pause)
        {
            foreach (Behaviour b in behaviours()) send(b, "OnApplicationPause", pause);
        }

        internal static IEnumerable<Behaviour> behaviours()
        {
            return sceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Behaviour>()).Where(b => b.isActiveAndEnabled).ToArray();
        }

        internal static void wake(Behaviour b)
        {
            if (!s_Loaded || b.gameObject.m_Asset) return;
            if (!b.m_Awoken) { b.m_Awoken = true; send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) send(b, "OnEnable");
        }

        internal static void activeChanged(GameObject g)
        {
            if (!s_Loaded || g.m_Asset) return;
            bool active = g.activeInHierarchy;
            foreach (Behaviour b in g.GetComponents<Behaviour>())
            {
                if (active) wake(b);
                else
                {
                    foreach (Coroutine c in s_Coroutines) if (c.m_Owner == b) c.m_Done = true;
                    if (b.m_Awoken && b.enabled) send(b, "OnDisable");
                }
            }
            foreach (Transform child in g.transform)
                if (child.gameObject.m_Active) activeChanged(child.gameObject);
        }

        internal static void send(Component target, string method, params object[] args)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + method;
            MethodInfo m;
            if (!s_Methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                s_Methods[key] = m;
            }
            if (m == null) return;
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { report(e.InnerException); }
        }

        internal static void report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void markDestroyed(GameObject g)
        {
            g.m_Destroyed = true;
            foreach (Component c in g.m_Components) c.m_Destroyed = true;
            foreach (Transform child in g.transform) markDestroyed(child.gameObject);
        }

        internal static void destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.transform.parent != null) g.transform.parent.m_Children.Remove(g.transform);
                markDestroyed(g);
            }
            else if (obj is Component c)
            {
                c.gameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
        }

        internal static Object instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = cloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (object o in map.Values) if (!(o is GameObject) && !(o is Transform)) remap(o, map);
            if (copy.activeInHierarchy) activeChanged(copy);
            return (Object)map[original];
        }

        static GameObject cloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject g = (GameObject)source.clone();
            map[source] = g;
            g.m_Asset = false;
            g.m_Components = new List<Component>();
            foreach (Component c in source.m_Components)
            {
                Component copy = (Component)c.clone();
                copy.gameObject = g;
                if (copy is Behaviour b) b.m_Awoken = b.m_Started = false;
                map[c] = copy;
                g.m_Components.Add(copy);
            }
            g.transform = (Transform)map[source.transform];
            g.transform.m_Children = new List<Transform>();
            g.transform.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(g.transform);
            s_Objects.Add(g);
            foreach (Transform child in source.transform) cloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void remap(object o, Dictionary<object, object> map)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(o), mapped;
                    if (v == null) continue;
                    if (v is Events.UnityEventBase e) f.SetValue(o, e.copy());
                    else if (map.TryGetValue(v, out mapped)) f.SetValue(o, mapped);
                    else if (v is Object[] array)
                    {
                        Array a = (Array)array.Clone();
                        for (int i = 0; i < a.Length; i++)
                            if (a.GetValue(i) != null && map.TryGetValue(a.GetValue(i), out mapped)) a.SetValue(mapped, i);
                        f.SetValue(o, a);
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// Like Unity, the scene changes at the end of the current frame.
        public static void LoadScene(string sceneName) { Engine.requestScene(sceneName); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

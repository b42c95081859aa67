// Stand-in for the Unity engine's core (UnityEngine): objects, components and the scene, the frame
// loop and its messages, coroutines, time, input, PlayerPrefs, Resources and the log. Not Unity: a
// plain host in which the game's scripts run; Engine holds what the host needs to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Scene().SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal bool asset;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            if (!value) Renderer.Hide(this);
            active = value;
            // Unity also sends OnEnable and OnDisable when the active state changes. This stub
            // sends neither, and only wakes behaviours on a first activation.
            if (value) Engine.Wake(this);
        }

        internal Component Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Attach(Engine.Create(typeof(T)));
            if (c is MonoBehaviour) Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        /// <summary>Calls the named method, private or not, on each behaviour of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // With Unity's default options, a message that no behaviour receives logs an error.
            // Here a missing method is passed over silently.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(b, methodName, value);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Scene().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        internal virtual void Tick(float deltaTime) { }
    }

    /// <summary>A world position is the parent's plus localPosition; rotation and scale are not composed.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        internal Transform() { }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p)
        {
            var world = position;
            Link(p);
            position = world;
        }

        internal void Link(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : Attribute { }
    public class HideInInspector : Attribute { }

    /// <summary>What the host does in Unity's place: the scene's life, the frame loop, prefabs and a reset.</summary>
    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
        static readonly HashSet<Type> created = new HashSet<Type>();
        internal static bool loaded;
        internal static int frame;
        internal static double now;
        static double fixedTime;

        internal static IEnumerable<GameObject> Scene() => objects.ToArray().Where(g => !g.asset && g.activeInHierarchy);

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            root.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)).Prepend(root);

        /// <summary>Makes the object and its children a prefab asset: out of the scene, sent no messages.</summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (var g in Tree(root)) g.asset = true;
        }

        /// <summary>Empties the scene, prefs, time, input, Resources and the scripts' static fields.</summary>
        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); doomed.Clear();
            loaded = false; frame = 0; now = 0; fixedTime = 0;
            Time.deltaTime = 0; Time.time = 0;
            foreach (var s in statics) s.Key.SetValue(null, s.Value);
            PlayerPrefs.UseFile(null);
            Resources.items.Clear();
            Input.Clear();
            Debug.history.Clear();
            Random.generator = new System.Random(0);
            AdManager.instance = null;
            Camera.cached = null;
        }

        /// <summary>Runs one frame of deltaTime seconds: Awake on the first, Start, FixedUpdate, Update, coroutines, visibility, destruction.</summary>
        public static void Step(float deltaTime)
        {
            if (!loaded)
            {
                loaded = true;
                foreach (var g in objects.ToArray()) if (g.transform.parent is null) Wake(g);
            }
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)now;
            // Unity also calls LateUpdate, OnEnable and the physics callbacks every frame. This
            // loop calls none of them, so collisions come only from messages the host sends.
            foreach (var b in Live<MonoBehaviour>())
                if (b.awoken && !b.started && Alive(b)) { b.started = true; Call(b, "Start"); }
            for (fixedTime += deltaTime; fixedTime >= FixedStep - 1e-5; fixedTime -= FixedStep)
                foreach (var b in Live<MonoBehaviour>()) if (b.started && Alive(b)) Call(b, "FixedUpdate");
            foreach (var c in Live<Component>())
            {
                if (!Alive(c)) continue;
                if (c is MonoBehaviour b && b.started) Call(b, "Update");
                Guard(() => c.Tick(deltaTime));
            }
            foreach (var c in coroutines.ToArray())
            {
                if (c.stopped || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.stopped = true;
                else if (frame >= c.frame && now + 1e-4 >= c.until) Advance(c);
            }
            coroutines.RemoveAll(c => c.stopped);
            foreach (var r in Live<Renderer>()) r.Check();
            for (var due = Due(); due.Count > 0; due = Due()) foreach (var o in due) DestroyNow(o);
            Input.EndFrame();
        }

        static List<T> Live<T>() => Scene().SelectMany(g => g.components.OfType<T>()).ToList();
        static bool Alive(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogError(((e as TargetInvocationException)?.InnerException ?? e).ToString()); }
        }

        internal static void Call(MonoBehaviour b, string method, object arg = null)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m != null) Guard(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>The public instance fields a component's own classes declare: what Unity serializes.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) yield return f;
        }

        internal static Component Create(Type type)
        {
            // The scripts' static fields are remembered as they first are, for Reset.
            if (created.Add(type))
                for (var t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly && !statics.ContainsKey(f)) statics[f] = f.GetValue(null);
            var c = (Component)Activator.CreateInstance(type, true);
            // As Unity's serializer does, public lists, arrays and events start empty, never null.
            foreach (var f in SerializedFields(type))
                if (f.GetValue(c) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(Events.UnityEvent)))
                    f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            return c;
        }

        /// <summary>Awake, once, for the behaviours of an active scene object and its active children.</summary>
        internal static void Wake(GameObject root)
        {
            if (!loaded || root.asset || !root.activeInHierarchy) return;
            foreach (var g in Tree(root).ToArray())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.awoken && g.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.stopped = true; return; }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); c.stopped = true; return; }
            c.frame = frame + 1;
            // Unity suspends a coroutine that yields another coroutine until that one ends. Here
            // any yielded value other than WaitForSeconds resumes on the next frame.
            c.until = c.routine.Current is WaitForSeconds w ? now + w.seconds : 0;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            doomed.Add((obj, now + t));
        }

        static List<Object> Due()
        {
            var due = doomed.Where(d => d.at <= now + 1e-4).Select(d => d.obj).Distinct().ToList();
            doomed.RemoveAll(d => d.at <= now + 1e-4);
            return due;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                Renderer.Hide(g);
                var tree = Tree(g).ToList();
                foreach (var b in tree.SelectMany(x => x.components).OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) Call(b, "OnDestroy");
                g.transform.Link(null);
                foreach (var x in tree)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                    objects.Remove(x);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        /// <summary>Clones the whole hierarchy: fields copied, references inside it pointed at the clones.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            root.transform.Link(parent);
            root.transform.localPosition = parent is null ? source.transform.position : source.transform.localPosition;
            Wake(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localScale = source.transform.localScale;
            g.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Skip(1)) map[c] = g.Attach(Create(c.GetType()));
            foreach (var child in source.transform.children) CloneTree(child.gameObject, map).transform.Link(g.transform);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Unity also copies private fields marked SerializeField and gives the clone its own
            // copy of serializable plain classes. This stub copies public fields only and shares
            // such class instances between original and clone.
            foreach (var f in SerializedFields(from.GetType()))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(Coroutine))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case Events.UnityEvent e: return e.Copy(target => target is Object o && map.TryGetValue(o, out var c) ? c : target);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                default: return value;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>Every line logged since the last reset, errors and warnings marked.</summary>
        public static readonly List<string> history = new List<string>();
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("WARNING: ", message);
        public static void LogError(object message) => Write("ERROR: ", message);
        static void Write(string mark, object message)
        {
            history.Add(mark + message);
            Console.WriteLine(mark + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Unity opens the address in the system browser; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("open url: " + url);
    }

    public enum KeyCode { Space = 32 }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>The touch screen and keyboard; the host sets them, a press and a release last one frame.</summary>
    public static class Input
    {
        static Vector2 touch;
        static bool down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// Unity's GetTouch throws for an index with no touch. This stub ignores the index and
        /// returns the last position the host set, touching or not.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = touch };
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static void Press(Vector2 position) { touch = position; down = true; }
        public static void Move(Vector2 position) => touch = position;
        public static void Release() => up = true;
        public static void PressKey(KeyCode key) => keys.Add(key);

        internal static void EndFrame() { down = up = false; keys.Clear(); }
        internal static void Clear() { EndFrame(); touch = Vector2.zero; }
    }

    /// <summary>Kept in memory, and in a plain text file when the host names one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        public static void UseFile(string file)
        {
            values.Clear();
            path = file;
            if (path == null || !File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var p = line.Split('\t');
                values[p[1]] = p[0] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[0] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        /// <summary>
        /// Unity writes prefs to disk on Save or on quit. This stub rewrites the whole file on
        /// every SetInt or SetFloat.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(v => (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + v.Key + "\t"
                + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> items = new Dictionary<string, Object>();

        /// <summary>Puts an asset where Resources.Load finds it.</summary>
        public static void Put(string path, Object asset) => items[path] = asset;
        public static Object Load(string path) => items.TryGetValue(path, out var o) ? o : null;

        /// <summary>The scene's objects, inactive ones and assets of the type, as an array of that type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = Engine.objects.ToArray().SelectMany(g => g.components.Cast<Object>().Prepend(g))
                .Concat(items.Values).Where(type.IsInstanceOfType).Distinct().ToArray();
            var array = Array.CreateInstance(type, found.Length);
            found.CopyTo(array, 0);
            return (Object[])array;
        }
    }
}

// Plain stand-in for the Unity engine: objects, components, the lifecycle and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>A destroyed object counts as null, as in Unity.</summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Gives the bare name; Unity's ToString adds the type in brackets.
        /// </summary>
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, original.transform.position, original.transform.rotation);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);

        /// <summary>Removes the object at the end of this frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0) Engine.timed.Add((obj, t));
            else Engine.doomed.Add(obj);
        }

        /// <summary>
        /// Marks the root of a child's hierarchy as kept; Unity applies DontDestroyOnLoad only to
        /// root objects and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).transform.root.gameObject.keep = true;

        internal Object Copy() => (Object)MemberwiseClone();
        internal virtual void Cloned(Dictionary<Object, Object> map) { }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool live, prefab, keep, active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        /// <summary>Passing typeof(RectTransform) makes a UI object, whose transform is a RectTransform.</summary>
        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
            Engine.created.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Sends no OnEnable or OnDisable, unlike Unity; switching on only lets Awake reach
        /// components that have not had it.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;

        /// <summary>This object first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            if (found != null) return found;
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf))
                if ((found = child.gameObject.GetComponentInChildren<T>()) != null) return found;
            return default;
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        /// <summary>
        /// A method that no script has is ignored here; Unity's SendMessage requires a receiver by
        /// default and logs an error.
        /// </summary>
        public void SendMessage(string methodName) => Engine.Send(this, methodName);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the named method, private ones too, after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, time));
        public static void print(object message) => Console.WriteLine(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Plain construction with no Awake or OnEnable, both of which Unity's CreateInstance
        /// calls.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    /// <summary>World position is the parent's world position plus the local one; parents' rotation and scale are ignored.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 up => rotation * Vector3.up;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Application
    {
        /// <summary>
        /// Only sets Engine.quit, which ends Program's read loop; Unity's Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory and cleared by every Engine.Start; Unity's PlayerPrefs are saved between
        /// runs.
        /// </summary>
        internal static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    /// <summary>The host's side: scenes, prefabs and the frame loop that runs the scripts' callbacks.</summary>
    public static class Engine
    {
        public const float Step = 0.02f;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static List<GameObject> created = new List<GameObject>();
        internal static List<(Object target, float left)> timed = new List<(Object, float)>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<(MonoBehaviour owner, string method, float left)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static string pendingScene;
        public static bool quit;
        public static string scene;
        /// <summary>How many script errors were printed since the last Start.</summary>
        public static int errors;

        public static void Scene(string name, Action build) => scenes[name] = build;

        /// <summary>Marks an object built in a scene as a prefab: not live until Instantiate copies it.</summary>
        public static GameObject Prefab(GameObject go) { go.prefab = true; return go; }

        public static IEnumerable<GameObject> Live() => objects.Where(g => g);
        public static List<T> All<T>() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>Starts afresh: every object, timer and key is dropped, then the scene is built.</summary>
        public static void Start(string name)
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear(); timed.Clear(); doomed.Clear(); invokes.Clear();
            Physics2D.Reset(); Input.Reset(); PlayerPrefs.ints.Clear();
            Time.timeScale = 1; quit = false; errors = 0;
            Load(name);
        }

        static void Load(string name)
        {
            pendingScene = null;
            List<GameObject> gone;
            while ((gone = Live().Where(g => g.transform.parent is null && !g.keep).ToList()).Count > 0)
                foreach (var g in gone) Kill(g);
            objects.RemoveAll(g => !g);
            scene = name;
            created.Clear();
            if (!scenes.TryGetValue(name, out var build)) { Console.WriteLine($"Scene '{name}' is missing."); return; }
            build();
            var made = created.Where(g => !g.transform.root.gameObject.prefab).ToList();
            created.Clear();
            foreach (var g in made) { g.live = true; objects.Add(g); }
            foreach (var g in made.Where(g => g.transform.parent is null)) Wake(g);
        }

        /// <summary>One frame of 0.02 s: Start, FixedUpdate and physics, Update, timers, animators, destroys, a scene load.</summary>
        public static void Frame()
        {
            Input.BeginFrame();
            Time.deltaTime = Step * Time.timeScale;
            var scripts = All<MonoBehaviour>();
            var pending = invokes.ToList();
            foreach (var b in scripts.Where(b => !b.started && b && b.isActiveAndEnabled)) { b.started = true; Call(b, "Start"); }
            if (Time.timeScale > 0)
            {
                Each(scripts, "FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            Each(scripts, "Update");
            UI.Button.Hover();
            foreach (var inv in pending)
            {
                invokes.Remove(inv);
                if (inv.left - Time.deltaTime > 0) invokes.Add((inv.owner, inv.method, inv.left - Time.deltaTime));
                else if (inv.owner) Call(inv.owner, inv.method);
            }
            foreach (var a in All<Animator>().Where(a => a.isActiveAndEnabled)) a.Advance(Time.deltaTime);
            foreach (var t in timed.ToList())
            {
                timed.Remove(t);
                if (t.left - Time.deltaTime > 0) timed.Add((t.target, t.left - Time.deltaTime));
                else doomed.Add(t.target);
            }
            while (doomed.Count > 0)
            {
                var now = doomed.ToList();
                doomed.Clear();
                // A destroyed component takes its whole GameObject with it here; Unity's Destroy
                // on a component removes only that component.
                foreach (var o in now) Kill((o as GameObject) ?? ((Component)o).gameObject);
            }
            objects.RemoveAll(g => !g);
            if (pendingScene != null) Load(pendingScene);
        }

        static void Each(List<MonoBehaviour> scripts, string method)
        {
            foreach (var b in scripts.Where(b => b.started && b && b.isActiveAndEnabled)) Call(b, method);
        }

        internal static void Wake(GameObject g)
        {
            if (!g.live || !g.activeInHierarchy) return;
            foreach (var c in g.components.Where(c => !c.awoken).ToList()) { c.awoken = true; Call(c, "Awake"); }
            foreach (var child in g.transform.children.ToList()) Wake(child.gameObject);
        }

        static void Kill(GameObject g)
        {
            if (!g) return;
            foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
            foreach (var c in g.components.Where(c => c.awoken)) Call(c, "OnDestroy");
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            if (g.transform.parent) g.transform.parent.children.Remove(g.transform);
        }

        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            void Collect(GameObject g)
            {
                map[g] = g.Copy();
                foreach (var c in g.components) map[c] = c.Copy();
                foreach (var child in g.transform.children) Collect(child.gameObject);
            }
            Collect(original);
            foreach (var copy in map.Values) Remap(copy, map);
            var root = (GameObject)map[original];
            root.name += "(Clone)";
            root.transform.parentTransform = null;
            root.transform.localPosition = position;
            root.transform.rotation = rotation;
            foreach (var g in map.Values.OfType<GameObject>()) { g.live = true; g.keep = g.prefab = false; objects.Add(g); }
            Wake(root);
            return root;
        }

        /// <summary>Points a copy's fields that name objects of the copied hierarchy at their copies.</summary>
        static void Remap(Object copy, Dictionary<Object, Object> map)
        {
            Object To(Object o) => o is not null && map.TryGetValue(o, out var m) ? m : o;
            for (var t = copy.GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(copy);
                    if (value is Object o) f.SetValue(copy, To(o));
                    else if (value is Object[] array)
                    {
                        var fresh = (Object[])array.Clone();
                        for (int i = 0; i < fresh.Length; i++) fresh[i] = To(fresh[i]);
                        f.SetValue(copy, fresh);
                    }
                    else if (value is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var fresh = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (Object item in list) fresh.Add(To(item));
                        f.SetValue(copy, fresh);
                    }
                }
            if (copy is Component c) c.awoken = c.started = false;
            copy.Cloned(map);
        }

        internal static void Send(GameObject g, string method, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, method, args);
        }

        /// <summary>Calls a script's method by name, as Unity calls its messages; an error is printed and the game goes on.</summary>
        internal static void Call(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
                methods[key] = info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null || info.GetParameters().Length != args.Length) return;
            try { info.Invoke(target, args); }
            catch (TargetInvocationException e) { errors++; Console.Error.WriteLine($"{target.GetType().Name}.{method}: {e.InnerException}"); }
        }
    }
}

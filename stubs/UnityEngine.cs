// Stand-in for the Unity engine (UnityEngine), which is the game's host and does not run here.
// It holds only the types and members that the scripts and the host call, with plain behaviour:
// objects and components, the message lifecycle and frame loop, coroutines, a simple 2D physics,
// the camera's screen mapping, one frame's press, scaled time, audio that prints what plays, and
// PlayerPrefs kept in a file. Nothing is rendered.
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
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool Dead => destroyed;

        static bool IsNull(Object o) => o is null || o.Dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        /// <summary>
        /// Only a GameObject can be cloned in this stub: a component passed as the original becomes
        /// null and Clone throws, and the rotation is ignored, unlike Unity, which clones the
        /// component's whole object, returns the copied component and applies the rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Engine.Clone(original as GameObject, position);

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Components on inactive children are included, and the search goes breadth-first, unlike
        /// Unity's default, which skips inactive objects and searches depth-first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Engine.Subtree(this).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that no object uses gives an empty array in this stub, unlike Unity, which throws
        /// for a tag that is not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => Engine.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Dead => destroyed || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    /// <summary>World position is the parent's position plus localPosition; parents' rotation and
    /// scale are ignored.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        /// <summary>
        /// Always world forward here, whatever localEulerAngles holds, unlike Unity, where forward
        /// turns with the transform's rotation.
        /// </summary>
        public Vector3 forward => new Vector3(0, 0, 1);
        public void Rotate(float x, float y, float z) => localEulerAngles = localEulerAngles + new Vector3(x, y, z);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour behaviour) Engine.EnabledChanged(behaviour);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The player loop: lifecycle messages, frames, coroutines, destroys and the reset
    /// that Unity's domain reload does before a scene is built.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        public static int frameCount { get; private set; }

        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public double at; }

        /// <summary>Clears every object, the static fields of every MonoBehaviour subclass and the
        /// stand-in's own state; messages wait for EndLoad.</summary>
        public static void BeginLoad(string prefsPath)
        {
            objects.Clear(); behaviours.Clear(); destroys.Clear(); routines.Clear();
            foreach (Type type in typeof(Engine).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour))))
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            Time.Reset(); Input.Clear(); MEC.Timing.Reset(); Physics2D.Reset(); Random.Reset(); Application.Reset();
            PlayerPrefs.Load(prefsPath);
            frameCount = 0;
            loading = true;
        }

        /// <summary>The scene has loaded: Awake, then OnEnable, for every active behaviour in
        /// creation order.</summary>
        public static void EndLoad()
        {
            loading = false;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.gameObject.activeInHierarchy) Wake(behaviour);
        }

        /// <summary>One frame; the host's UI action (a click, an edit) runs where Unity's event
        /// system does, after physics and before the Updates.</summary>
        public static void Frame(Action userInterface = null)
        {
            foreach (MonoBehaviour behaviour in Live())
                if (!behaviour.started && behaviour.awakened && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the physics step run once per frame with the frame's deltaTime,
                // unlike Unity, which steps them at a fixed timestep that may run several times in
                // a frame or not at all.
                Each("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            userInterface?.Invoke();
            Each("Update");
            StepRoutines();
            MEC.Timing.Step();
            foreach (var pending in destroys.ToArray())
                if (Time.now >= pending.at - 1e-6)
                {
                    destroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            Input.Clear();
            Time.Advance();
            frameCount++;
        }

        static bool Runs(MonoBehaviour behaviour) => !behaviour.Dead && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static MonoBehaviour[] Live()
        {
            behaviours.RemoveAll(b => b.Dead);
            return behaviours.ToArray();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in Live())
                if (behaviour.started && Runs(behaviour)) Send(behaviour, message);
        }

        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            if (method == null) return;
            try { method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException, type.Name + "." + message); }
        }

        /// <summary>Sends a message to every MonoBehaviour on the object, enabled or not, as Unity
        /// does for physics messages.</summary>
        internal static void SendAll(GameObject target, string message, object arg)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray()) Send(behaviour, message, arg);
        }

        internal static void LogException(Exception e, string where)
            => Application.Log(e.GetType().Name + ": " + e.Message + " (" + where + ")", LogType.Exception);

        static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awakened)
            {
                behaviour.awakened = true;
                Send(behaviour, "Awake");
            }
            if (Runs(behaviour)) Send(behaviour, "OnEnable");
        }

        internal static void Added(Component component)
        {
            if (!(component is MonoBehaviour behaviour)) return;
            behaviours.Add(behaviour);
            if (!loading && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (loading || !behaviour.awakened || !behaviour.gameObject.activeInHierarchy) return;
            Send(behaviour, behaviour.enabled ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject root, bool nowActive)
        {
            if (!loading) Walk(root, nowActive);
        }

        static void Walk(GameObject target, bool nowActive)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray())
            {
                if (nowActive) Wake(behaviour);
                else
                {
                    if (behaviour.awakened && behaviour.enabled) Send(behaviour, "OnDisable");
                    routines.RemoveAll(r => r.owner == behaviour);
                }
            }
            foreach (Transform child in target.transform.children.ToArray())
                if (child.gameObject.activeSelf) Walk(child.gameObject, nowActive);
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++) all.AddRange(all[i].transform.children.Select(t => t.gameObject));
            return all;
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target) destroys.Add((target, Time.now + delay));
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the destroyed behaviours, unlike Unity, which sends
        /// both before the object goes.
        /// </summary>
        static void DestroyNow(Object target)
        {
            if (target is GameObject gameObject)
            {
                foreach (GameObject g in Subtree(gameObject)) g.destroyed = true;
                gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (target is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>Instantiate: copies the hierarchy; references into it point to the copy,
        /// [Serializable] objects, lists and arrays are copied deeply, others are kept.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copies = new List<Component>();
            GameObject root = CopyTree(original, null, map, copies);
            foreach (Component copy in copies)
                for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!field.FieldType.IsValueType) field.SetValue(copy, Remap(field.GetValue(copy), map));
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            if (root.activeInHierarchy) Walk(root, true);
            return root;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // The shallow copy keeps every field, private and non-serialized ones too, unlike
                // Unity's Instantiate, which copies only serialized fields and leaves the rest at
                // their initial values.
                var clone = (Component)component.ShallowCopy();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
                copies.Add(clone);
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awakened = behaviour.started = false;
                    behaviours.Add(behaviour);
                }
            }
            foreach (Transform child in original.transform.children.ToArray()) CopyTree(child.gameObject, copy.transform, map, copies);
            return copy;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object unityObject: return map.TryGetValue(unityObject, out Object copy) ? copy : unityObject;
                case string _: case Delegate _: return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map));
                    return newList;
                case IDictionary dictionary: return Activator.CreateInstance(dictionary.GetType(), dictionary);
            }
            Type type = value.GetType();
            if ((type.Attributes & TypeAttributes.Serializable) == 0) return value;
            object plain = memberwiseClone.Invoke(value, null);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.FieldType.IsValueType) field.SetValue(plain, Remap(field.GetValue(plain), map));
            return plain;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (StepRoutine(routine)) routines.Add(routine);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield; false when it has ended.</summary>
        static bool StepRoutine(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                LogException(e, routine.owner.GetType().Name + " coroutine");
                return false;
            }
            routine.frame = frameCount;
            // Anything yielded other than WaitForSeconds, including a Coroutine or another
            // IEnumerator, only waits one frame here, unlike Unity, which waits until a yielded
            // coroutine has finished.
            routine.at = routine.body.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
            return true;
        }

        static void StepRoutines()
        {
            foreach (Routine routine in routines.ToArray())
            {
                if (!routines.Contains(routine)) continue;
                if (routine.owner.Dead || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (frameCount > routine.frame && Time.now >= routine.at - 1e-4 && !StepRoutine(routine)) routines.Remove(routine);
            }
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta || distance == 0 ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public static float Angle(Vector2 from, Vector2 to)
        {
            float lengths = from.magnitude * to.magnitude;
            if (lengths < 1e-15f) return 0;
            return (float)(Math.Acos(Mathf.Clamp((from.x * to.x + from.y * to.y) / lengths, -1f, 1f)) * 180 / Math.PI);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        /// <summary>
        /// All four components are zero here, unlike Unity's identity, whose w is 1; nothing in
        /// this stub reads a rotation, so it has no effect.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    /// <summary>Seeded the same at every reset, so runs repeat.</summary>
    public static class Random
    {
        static System.Random generator = new System.Random(0);
        internal static void Reset() => generator = new System.Random(0);
        public static int Range(int min, int max) => max > min ? min + generator.Next(max - min) : min;
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static int RandomRange(int min, int max) => Range(min, max);
    }

    /// <summary>A frame lasts 1 / Application.targetFrameRate seconds, scaled by timeScale.</summary>
    public static class Time
    {
        internal static double now;
        public static float timeScale = 1;
        public static float time => (float)now;
        public static float unscaledDeltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
        public static float deltaTime => unscaledDeltaTime * timeScale;
        internal static void Advance() => now += deltaTime;
        internal static void Reset() { now = 0; timeScale = 1; }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public int fingerId;
        public Vector2 position;
    }

    /// <summary>One frame's mouse press, set by the host; there are no touches.</summary>
    public static class Input
    {
        static bool pressed;
        internal static bool overUI;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        /// <summary>
        /// With no touches, any index gives an empty Touch here, unlike Unity, which throws for an
        /// index out of range.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch();

        public static void Press(Vector3 screenPosition, bool overUserInterface)
        {
            pressed = true;
            overUI = overUserInterface;
            mousePosition = screenPosition;
        }

        internal static void Clear() { pressed = false; overUI = false; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
    public enum LogType { Log, Exception }

    public static class Application
    {
        /// <summary>
        /// Fixed in this stub, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The address is only logged, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);

        internal static void Log(string message, LogType type)
        {
            Console.WriteLine(message);
            logMessageReceived?.Invoke(message, "", type);
        }

        internal static void Reset() { targetFrameRate = -1; logMessageReceived = null; }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
    }

    /// <summary>Ints, floats and strings in memory, written to the host's file on every change
    /// (none in tests).</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        internal static void Load(string file)
        {
            values.Clear();
            path = file;
            if (file == null || !File.Exists(file)) return;
            foreach (string[] parts in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 3))
            {
                string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
                values[key] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                    : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        /// <summary>
        /// Each change rewrites the whole file at once, unlike Unity, which writes PlayerPrefs to
        /// disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A fixed portrait screen of 1080 by 1920 pixels is assumed, unlike Unity, which maps with
        /// the real screen size; camera rotation is ignored too.
        /// </summary>
        const float ScreenWidth = 1080, ScreenHeight = 1920;
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float halfWidth = orthographicSize * ScreenWidth / ScreenHeight;
            Vector3 at = transform.position;
            return new Vector3(at.x + (screen.x / ScreenWidth * 2 - 1) * halfWidth, at.y + (screen.y / ScreenHeight * 2 - 1) * orthographicSize, at.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float halfWidth = orthographicSize * ScreenWidth / ScreenHeight;
            Vector3 at = transform.position;
            return new Vector3(((world.x - at.x) / halfWidth + 1) / 2 * ScreenWidth, ((world.y - at.y) / orthographicSize + 1) / 2 * ScreenHeight, world.z - at.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX, flipY;
        public Vector2 size = new Vector2(1, 1);
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        // Nothing is drawn, so playing does nothing.
        public void Play(bool withChildren = true) { }
    }

    /// <summary>Prints what starts playing at a volume above 0: Play is the music, PlayOneShot a
    /// sound.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;

        public void Play()
        {
            if (clip != null && volume > 0) Debug.Log("♪ music: " + clip.name);
        }

        // Nothing is played, so there is nothing to stop.
        public void Stop() { }

        public void PlayOneShot(AudioClip sound)
        {
            if (volume > 0) Debug.Log("♪ sound: " + sound.name);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Transform transform;
    }

    /// <summary>A plain stand-in, not a physics engine: gravity moves bodies, a falling body stops
    /// on top of a solid collider without a body (one-way platforms), and overlapping boxes where
    /// one is a trigger and one has a body get OnTriggerEnter2D, then OnTriggerStay2D.</summary>
    public static class Physics2D
    {
        static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();

        internal static void Reset() => touching = new List<(Collider2D, Collider2D)>();

        /// <summary>
        /// Only enabled BoxCollider2D components take part in landing, triggers and raycasts; other
        /// collider shapes are never seen by this stub.
        /// </summary>
        static List<BoxCollider2D> Colliders() => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();

        static bool HasBody(Collider2D c) => c.GetComponent<Rigidbody2D>() != null;

        static void Box(BoxCollider2D c, Vector3 at, out Vector2 min, out Vector2 max)
        {
            Vector3 scale = c.transform.localScale;
            var half = new Vector2(c.size.x * Math.Abs(scale.x) / 2, c.size.y * Math.Abs(scale.y) / 2);
            min = new Vector2(at.x - half.x, at.y - half.y);
            max = new Vector2(at.x + half.x, at.y + half.y);
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Box(a, a.transform.position, out Vector2 aMin, out Vector2 aMax);
            Box(b, b.transform.position, out Vector2 bMin, out Vector2 bMax);
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // Direction and distance are ignored: the hit is the last collider in object order
            // whose box holds the origin, unlike Unity, which returns the first collider met along
            // the ray.
            BoxCollider2D hit = Colliders().LastOrDefault(c =>
            {
                Box(c, c.transform.position, out Vector2 min, out Vector2 max);
                return origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y;
            });
            return new RaycastHit2D { transform = hit?.transform };
        }

        internal static void Step(float deltaTime)
        {
            List<BoxCollider2D> colliders = Colliders();
            List<BoxCollider2D> platforms = colliders.Where(c => !c.isTrigger && !HasBody(c)).ToList();
            foreach (Rigidbody2D body in Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy)
                .Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList())
            {
                body.velocity.y -= 9.81f * body.gravityScale * deltaTime;
                Vector3 from = body.transform.position;
                Vector3 to = from + (Vector3)(body.velocity * deltaTime);
                BoxCollider2D own = body.GetComponent<BoxCollider2D>();
                if (own != null && own.enabled && !own.isTrigger && body.velocity.y < 0)
                {
                    Box(own, from, out Vector2 before, out _);
                    Box(own, to, out Vector2 min, out Vector2 max);
                    foreach (BoxCollider2D platform in platforms)
                    {
                        Box(platform, platform.transform.position, out Vector2 pMin, out Vector2 pMax);
                        if (before.y >= pMax.y - 1e-4f && min.y < pMax.y && min.x < pMax.x && pMin.x < max.x)
                        {
                            to.y += pMax.y - min.y;
                            body.velocity.y = 0;
                            break;
                        }
                    }
                }
                body.transform.position = to;
            }

            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (HasBody(a) || HasBody(b)) && a.gameObject != b.gameObject && Overlap(a, b))
                        now.Add((a, b));
                }
            foreach (var (a, b) in now)
                if (!a.Dead && !b.Dead && a.enabled && b.enabled)
                {
                    string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Engine.SendAll(a.gameObject, message, b);
                    Engine.SendAll(b.gameObject, message, a);
                }
            // No OnTriggerExit2D is sent when a pair stops overlapping, and no OnCollisionEnter2D
            // messages exist at all, unlike Unity, which sends both.
            touching = now;
        }
    }

    public class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}

// A stand-in for the Unity engine, not the engine: the running scene, its frames, trigger physics and
// the screen's listing. No rendering, no real sound, no navmesh, boxes for physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static float step = 0.05f;
        static readonly HashSet<Component> awoken = new HashSet<Component>(), started = new HashSet<Component>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();

        internal static List<Component> Live() => objects.Where(g => g.activeSelf).SelectMany(g => g.components).ToList();

        static void Call(Component c, string method, params object[] args) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);

        // A prefab: a template that stays out of the running scene.
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            return g;
        }

        internal static void Awake()
        {
            foreach (var c in Live().OfType<MonoBehaviour>())
                if (awoken.Add(c)) Call(c, "Awake");
        }

        static void Begin()
        {
            Awake();
            foreach (var c in Live().OfType<MonoBehaviour>())
                if (started.Add(c)) Call(c, "Start");
        }

        // One frame; input, such as a button's click, comes in after physics and before the scripts' Update.
        public static void Frame(Action input = null)
        {
            Time.deltaTime = step * Time.timeScale;
            Begin();
            if (Time.deltaTime > 0)
            {
                foreach (var c in Live()) c.Tick();
                Triggers();
            }
            input?.Invoke();
            Begin();
            foreach (var c in Live().OfType<MonoBehaviour>()) Call(c, "Update");
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
        }

        public static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / step); i > 0; i--) Frame();
        }

        /// <summary>
        /// Any two overlapping active boxes get OnTriggerEnter on their first frame together and
        /// OnTriggerStay after that, with no Rigidbody or isTrigger needed and no OnTriggerExit.
        /// Unity sends trigger messages only when a trigger collider and a Rigidbody are involved,
        /// and sends OnTriggerExit when they separate.
        /// </summary>
        static void Triggers()
        {
            var cols = Live().OfType<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!a.Overlaps(b)) continue;
                    string method = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                    now.Add((a, b));
                    Send(a, method, b);
                    Send(b, method, a);
                }
            touching = now;
        }

        static void Send(Collider to, string method, Collider other)
        {
            foreach (var s in to.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(s, method, other);
        }

        // The screen's stand-in: each active object, one line each, with what it shows.
        public static string Show() => string.Join(Environment.NewLine, objects.Where(g => g.activeSelf)
            .Select(g => $"{g.name} [{g.tag}] {g.transform.position}" + string.Concat(g.components.Select(c => c.Shows()))));

        internal static void Clear()
        {
            objects.Clear();
            touching.Clear();
            destroyed.Clear();
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// The copy is woken and started only at the next Begin in a frame, whereas Unity runs
        /// Awake on an active copy during Instantiate.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            var map = new Dictionary<object, object> { [original] = copy };
            copy.components.Clear();
            foreach (var c in original.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                map[c] = k;
                copy.components.Add(k);
            }
            copy.transform = (Transform)map[original.transform];
            // References to the original or its components point at the copy.
            foreach (var k in copy.components)
                foreach (var f in k.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(k) is Object v && map.TryGetValue(v, out var n)) f.SetValue(k, n);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Only GameObjects are removed here, at the end of the frame; destroying a component does
        /// nothing in this stub, while Unity removes that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) Engine.destroyed.Add(g);
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live().OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void Tick() { }
        internal virtual string Shows() => "";
    }

    public class MonoBehaviour : Component { }

    public enum Space { World, Self }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            var turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
        }

        internal override string Shows() => rotation.y == 0 ? "" : $" yaw {2 * Math.Atan2(rotation.y, rotation.w) * 180 / Math.PI:F0}";
    }

    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal Vector3 Min => transform.position + center - size * 0.5f;
        internal Vector3 Max => transform.position + center + size * 0.5f;

        internal bool Overlaps(Collider o)
        {
            for (int k = 0; k < 3; k++)
                if (Max[k] <= o.Min[k] || o.Max[k] <= Min[k]) return false;
            return true;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Physics
    {
        /// <summary>
        /// A box that holds the ray's origin is hit at distance 0 here, whereas Unity's Raycast
        /// does not report a collider the ray starts inside. There is also no maximum distance, and
        /// boxes ignore rotation.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var c in Engine.Live().OfType<Collider>())
            {
                float near = 0, far = float.MaxValue;
                for (int k = 0; k < 3; k++)
                {
                    float o = ray.origin[k], d = ray.direction[k];
                    if (d == 0)
                    {
                        if (o < c.Min[k] || o > c.Max[k]) far = -1;
                        continue;
                    }
                    float t1 = (c.Min[k] - o) / d, t2 = (c.Max[k] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return best < float.MaxValue;
        }
    }

    // A camera looking straight down: screen point (x, y) is the ray down through world (camera x + x, camera z + y).
    public class Camera : Component
    {
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position + new Vector3(pos.x, 0, pos.y), new Vector3(0, -1, 0));
    }

    public class Animator : Component
    {
        readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        internal override string Shows() => string.Concat(bools.Select(b => $" {b.Key}={b.Value}"));
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Material : Object { }

    // The speaker's stand-in: a sound that plays writes its clip's name as one line on standard output.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine(clip.name);
        }

        public void Stop() => isPlaying = false;
        internal override string Shows() => isPlaying ? $" playing {clip.name}" : "";
    }

    public class SkinnedMeshRenderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        internal override string Shows() => enabled && sharedMaterial != null ? $" material {sharedMaterial.name}" : "";
    }

    public static class Debug
    {
        // The player's log: standard error.
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime, timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool leftButtonDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && leftButtonDown;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        /// <summary>
        /// NextSingle stays below 1, so maxInclusive is never returned, unlike Unity's float Range,
        /// which can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * rng.NextSingle();
    }

    public static class Application
    {
        public static bool quit;
        public static void Quit() => quit = true;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

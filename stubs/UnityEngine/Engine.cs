// Stand-in for Unity's engine: time, input, logging, scenes, attributes and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 0.02f;

        internal static float now;
    }

    /// <summary>
    /// The host holds and releases buttons and sets axes by name; a press shows as down in the next frame
    /// only, a release as up.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();
        private static HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetButton(string buttonName, bool isHeld)
        {
            if (isHeld ? held.Add(buttonName) : held.Remove(buttonName))
                (isHeld ? pressed : released).Add(buttonName);
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void NextFrame()
        {
            down = new HashSet<string>(pressed);
            up = new HashSet<string>(released);
            pressed.Clear();
            released.Clear();
        }

        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public class SerializeField : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
    }

    public class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    /// <summary>
    /// What the host calls to drive the engine: scene builders, frames and the objects to show.
    /// </summary>
    public static class PlayerLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly List<(GameObject target, float due)> destroys = new List<(GameObject, float)>();
        private static HashSet<(SphereCollider, SphereCollider)> overlaps = new HashSet<(SphereCollider, SphereCollider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int? pendingScene;
        private static bool loading;

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// The root objects of the scene, active or not, in the order they were created.
        /// </summary>
        public static List<GameObject> Roots => objects.Where(g => g.transform.parent == null).ToList();

        /// <summary>
        /// One frame: Start, FixedUpdate, triggers, Update, LateUpdate, then due destroys and a pending scene load.
        /// </summary>
        public static void RunFrame()
        {
            Input.NextFrame();
            foreach (var script in Scripts().Where(s => !s.started && s.gameObject.activeInHierarchy))
            {
                script.started = true;
                Send(script, "Start");
            }
            Send("FixedUpdate");
            Triggers();
            Send("Update");
            Send("LateUpdate");
            Time.now += Time.deltaTime;
            foreach (var destroy in destroys.Where(d => d.due <= Time.now).ToList())
            {
                destroys.Remove(destroy);
                Kill(destroy.target);
            }
            if (pendingScene != null)
                Load(pendingScene.Value);
        }

        internal static void Register(GameObject gameObject) => objects.Add(gameObject);

        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy);

        private static List<MonoBehaviour> Scripts() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        private static void Send(string message)
        {
            foreach (var script in Scripts().Where(s => s.started))
                Send(script, message);
        }

        /// <summary>
        /// Calls the script's method of that name, private or public, if it has one and is active.
        /// An exception is logged and the frame goes on.
        /// </summary>
        private static void Send(MonoBehaviour script, string message, params object[] args)
        {
            if (!script.gameObject.activeInHierarchy)
                return;
            var key = (script.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Awake the first time, then OnEnable, for every script of those objects that are active.
        /// Nothing is sent while a scene is being built.
        /// </summary>
        internal static void Enable(IEnumerable<GameObject> gameObjects)
        {
            if (loading)
                return;
            foreach (var gameObject in gameObjects.ToList().Where(g => g.activeInHierarchy))
            {
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!script.awoken)
                    {
                        script.awoken = true;
                        Send(script, "Awake");
                    }
                    Send(script, "OnEnable");
                }
            }
        }

        /// <summary>
        /// Two enabled spheres overlap when they meet, one of them a trigger, and not both under the same
        /// Rigidbody or under none.
        /// </summary>
        private static void Triggers()
        {
            var colliders = Active().SelectMany(g => g.components.OfType<SphereCollider>()).Where(c => c.enabled).ToList();
            var bodies = colliders.Select(c => c.GetComponentInParent<Rigidbody>()).ToList();
            var now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger)
                        && !ReferenceEquals(bodies[i], bodies[j])
                        && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                        now.Add((a, b));
                }
            }
            foreach (var (a, b) in now.Except(overlaps).ToList())
                SendTrigger("OnTriggerEnter", a, b);
            foreach (var (a, b) in overlaps.Except(now).ToList())
                SendTrigger("OnTriggerExit", a, b);
            overlaps = now;
        }

        private static void SendTrigger(string message, Collider a, Collider b)
        {
            foreach (var script in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(script, message, b);
            foreach (var script in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(script, message, a);
        }

        internal static void Destroy(GameObject target, float delay) => destroys.Add((target, Time.now + delay));

        private static void Kill(GameObject target)
        {
            target.transform.Link(null);
            foreach (var gameObject in target.Subtree().ToList())
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
        }

        /// <summary>
        /// Destroys the scene, builds the new one and only then sends Awake and OnEnable in creation order.
        /// </summary>
        private static void Load(int buildIndex)
        {
            pendingScene = null;
            Roots.ForEach(Kill);
            destroys.Clear();
            overlaps.Clear();
            loading = true;
            scenes[buildIndex]();
            loading = false;
            Enable(objects);
        }

        /// <summary>
        /// Clones the object with its children: every field but the engine's own is copied, lists and arrays
        /// are copied, and references into the original's hierarchy point at their counterparts.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var clone = Copy(original, map);
            foreach (var pair in map)
            {
                for (var type = pair.Key.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsDefined(typeof(NonSerializedAttribute)))
                            field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.transform.Link(parent);
            if (parent == null)
                clone.transform.localPosition = original.transform.position;
            Enable(clone.Subtree());
            return clone;
        }

        private static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
                map[component] = copy.Add(component.GetType());
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map).transform.Link(copy.transform);
            return copy;
        }

        private static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var counterpart) ? counterpart : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The load happens at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => PlayerLoop.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

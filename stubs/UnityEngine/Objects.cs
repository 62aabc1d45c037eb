// Stand-in for Unity's engine: objects, components and the scene hierarchy.
// Fields marked [NonSerialized] are the engine's own links and state; Instantiate copies all others.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>
        /// A destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        public static bool operator !=(Object a, Object b) => !(a == b);
        private static bool IsNull(Object o) => o is null || o.destroyed;

        public static GameObject Instantiate(GameObject original) => PlayerLoop.Clone(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => PlayerLoop.Clone(original, parent);

        /// <summary>
        /// Only a GameObject can be passed in this stub: a component fails the cast with
        /// InvalidCastException, whereas Unity's Destroy removes just that component from its
        /// object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => PlayerLoop.Destroy((GameObject)obj, t);

        public static T FindObjectOfType<T>() where T : Object => PlayerLoop.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Add(typeof(Transform));
            PlayerLoop.Register(this);
        }

        [field: NonSerialized] public Transform transform { get; }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Objects that become active in the hierarchy get Awake the first time and OnEnable each time.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            PlayerLoop.Enable(Subtree());
        }

        public T AddComponent<T>() where T : Component
        {
            foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                    Add(required.type);
            }
            return (T)Add(typeof(T));
        }

        internal Component Add(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            // As Unity's serializer leaves them, a serialized list or array is never null.
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var fieldType = field.FieldType;
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute))
                    && field.GetValue(component) == null && (fieldType.IsArray || typeof(IList).IsAssignableFrom(fieldType)))
                    field.SetValue(component, fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0) : Activator.CreateInstance(fieldType));
            }
            components.Add(component);
            return component;
        }

        /// <summary>
        /// This object first, then its children depth first.
        /// </summary>
        internal IEnumerable<GameObject> Subtree() =>
            new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Subtree()));

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Inactive objects in the subtree are included here, while Unity's GetComponentsInChildren
        /// and GetComponentInChildren skip components on inactive objects unless includeInactive is
        /// true.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : class => Subtree().SelectMany(g => g.components).OfType<T>().ToArray();

        public T GetComponentInParent<T>() where T : class =>
            GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        /// <summary>
        /// Read-only here; Unity's Component.tag also has a setter that changes the object's tag.
        /// </summary>
        public string tag => owner.tag;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() where T : class => owner.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class => owner.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() where T : class => owner.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() where T : class => owner.GetComponentInParent<T>();
    }

    /// <summary>
    /// Positions add up along the parents; their rotation and scale are not applied.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// A stored field in this stub, changed only by LookAt; in Unity forward is derived from
        /// the rotation, and setting it rotates the transform.
        /// </summary>
        public Vector3 forward = Vector3.forward;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Keeps the world position, as Unity does by default.
        /// </summary>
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

        public void LookAt(Vector3 worldPosition) => forward = (worldPosition - position).normalized;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
    }

    public class ScriptableObject : Object
    {
    }
}

// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.Serialization), which is not
// served here: only the members this project calls, with the engine's object, hierarchy and lifecycle
// rules (Awake, OnEnable, Instantiate, Destroy). Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies the original's GameObject with its children and components, then attaches the copy.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            GameObject copy = source.CopyHierarchy(copies);
            foreach (var (from, to) in copies)
                if (from is Component and not Transform) CopyFields(from, to, copies);
            copy.transform.Attach(parent);
            if (copy.activeInHierarchy) copy.Activate();
            return (T)copies[original];
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute)) : field.IsDefined(typeof(SerializeField));
                    Type t = field.FieldType;
                    // Unity also copies serializable plain classes and lists; this stub skips
                    // them, so the copy keeps their constructor values.
                    if (!serialized || !(t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))) continue;
                    object value = field.GetValue(from);
                    field.SetValue(to, value is Object o && copies.TryGetValue(o, out Object mapped) ? mapped : value);
                }
        }

        /// <summary>Takes the object out of its parent at once.</summary>
        public static void Destroy(Object obj) => ((GameObject)obj).transform.Attach(null);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        bool _awoken;

        /// <summary>Awake the first time the behaviour is active, then OnEnable each time.</summary>
        internal void Enable()
        {
            // Unity also calls Start before the behaviour's first frame; this stub never does.
            if (!_awoken) { _awoken = true; Call("Awake"); }
            Call("OnEnable");
        }

        void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        readonly List<Component> _components = new();

        /// <summary>
        /// The second parameter is a parent here; in Unity the second parameter lists component
        /// types to add.
        /// </summary>
        public GameObject(string name = "GameObject", Transform parent = null)
        {
            this.name = name;
            transform = Add(new Transform());
            transform.Attach(parent);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Add(new T());
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Enable();
            return component;
        }

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Deactivating calls no OnDisable in this stub, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy) Activate();
        }

        internal void Activate()
        {
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToList()) behaviour.Enable();
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf) transform.GetChild(i).gameObject.Activate();
        }

        internal GameObject CopyHierarchy(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (Component component in _components.Where(c => c is not Transform))
                copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.CopyHierarchy(copies).transform.Attach(copy.transform);
            return copy;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> _children = new();

        public Transform parent { get; private set; }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        internal void Attach(Transform newParent)
        {
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Ignored here: Unity's AddComponent also adds the required component.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction _listeners;
        public void AddListener(UnityAction call) => _listeners += call;
        public void Invoke() => _listeners?.Invoke();
    }
}

// Stand-in for the Unity engine (UnityEngine): objects, components, the transform hierarchy and the
// lifecycle that the game's scripts call. It has no screen; EngineHost (Host.cs) drives its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (b is null) return !Alive(a);
            if (a is null) return !Alive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && !Alive(this);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects are copied in this stub. Unity also takes a component and returns the
        /// copy's matching component.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object =>
            (T)(Object)EngineHost.Clone(original as GameObject, parent);

        public static void Destroy(Object obj)
        {
            if (obj is not null) EngineHost.ToDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched here, so T = GameObject finds nothing, unlike Unity, which
        /// returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            EngineHost.Objects.Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool kept, prefab;
        bool _active = true;

        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where only UI objects do.
            transform = new RectTransform();
            Attach(transform);
            EngineHost.Objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            // No OnEnable or OnDisable is ever called in this stub, unlike Unity.
            if (value) EngineHost.Awaken(this);
            else EngineHost.StopInactiveCoroutines();
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null)
                    AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            EngineHost.Awaken(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// Matches the whole name only. Unity also takes a path such as "Canvas/Coins".
        /// </summary>
        public static GameObject Find(string name) =>
            EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get => owner;
            internal set => owner = value;
        }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);

        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.Coroutines.Add(co);
            co.Step();
            return co;
        }

        public static void print(object message) => Debug.Log(message);

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent is null ? this : _parent.root;

        public Vector3 position
        {
            // Parent offsets are just added, so scale and rotation are ignored, unlike Unity.
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (p is not null && p.gameObject.prefab) EngineHost.MakePrefab(gameObject);
            EngineHost.Awaken(gameObject);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _stack = new();
        internal readonly MonoBehaviour owner;
        internal object waitFor;
        internal float until;
        internal int frame;
        internal bool done, atEnd;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame) => waitFor switch
        {
            WaitForEndOfFrame => endOfFrame,
            WaitForSeconds => Time.time >= until,
            WaitUntil w => w.predicate(),
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            _ => !endOfFrame
        };

        internal void Step()
        {
            frame = EngineHost.FrameCount;
            while (_stack.Count > 0)
            {
                if (!_stack.Peek().MoveNext())
                {
                    _stack.Pop();
                    continue;
                }
                waitFor = _stack.Peek().Current;
                if (waitFor is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                if (waitFor is WaitForSeconds w) until = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> finished;

        public bool isDone => finished();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}

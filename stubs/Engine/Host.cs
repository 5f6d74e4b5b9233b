// Stand-in for the Unity engine's player loop: the host part (example/, tests) boots it with the list
// of scene names, lays out each scene's objects on SceneManager.sceneLoaded, presses keys and steps
// frames; the engine's clock moves by the step it is given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> Objects = new();
        internal static readonly List<Coroutine> Coroutines = new();
        internal static readonly List<Object> ToDestroy = new();
        internal static readonly HashSet<KeyCode> Keys = new();
        static bool _loading;
        static int? _sceneToLoad;
        static int _frame;

        public static string[] SceneNames { get; private set; } = { };
        public static Scene ActiveScene { get; private set; }
        public static readonly List<string> Log = new();

        /// <summary>Clears every object and coroutine, then loads scene 0 of the given build list; layout
        /// lays out each scene that loads.</summary>
        public static void Boot(UnityAction<Scene, LoadSceneMode> layout, params string[] sceneNames)
        {
            SceneManager.ClearSceneLoaded();
            SceneManager.sceneLoaded += layout;
            foreach (var go in Objects.ToList()) DestroyTree(go);
            Coroutines.Clear();
            ToDestroy.Clear();
            Keys.Clear();
            Log.Clear();
            Time.time = 0;
            SceneNames = sceneNames;
            _sceneToLoad = 0;
            LoadPendingScene();
        }

        /// <summary>A prefab: outside the scene, with no lifecycle, until Instantiate copies it.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            MakePrefab(go);
            return go;
        }

        public static void Press(KeyCode key) => Keys.Add(key);

        /// <summary>Steps frames of dt seconds until the clock has moved by seconds or until holds. In real
        /// time each frame lasts dt; else the clock waits for the web requests in flight.</summary>
        public static void Run(float seconds, Func<bool> until = null, float dt = 0.02f, bool realTime = false)
        {
            for (var end = Time.time + seconds; Time.time < end && !(until?.Invoke() ?? false);)
            {
                Frame(dt);
                if (realTime) Thread.Sleep((int)(dt * 1000));
                else SpinWait.SpinUntil(() => UnityWebRequest.InFlight == 0, 10000);
            }
        }

        public static void Frame(float dt = 0.02f)
        {
            _frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (var mb in Behaviours().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToList())
            {
                mb.started = true;
                Safe(() => mb.Call("Start"));
            }
            foreach (var mb in Behaviours().Where(b => b.started).ToList())
                if (mb.isActiveAndEnabled && !mb.destroyed)
                    Safe(() => mb.Call("Update"));
            RunCoroutines(false);
            RunCoroutines(true);
            Keys.Clear();
            foreach (var obj in ToDestroy.ToList())
            {
                if (obj is GameObject go) DestroyTree(go);
                else if (obj is Component c) c.gameObject?.components.Remove(c);
                obj.destroyed = true;
            }
            ToDestroy.Clear();
            LoadPendingScene();
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>());

        static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToList())
            {
                if (co.done || !co.owner.gameObject.activeInHierarchy || co.owner.destroyed)
                    co.done = true;
                else if ((co.frame < _frame || endOfFrame && !co.atEnd) && co.Ready(endOfFrame))
                    Safe(() =>
                    {
                        co.atEnd = endOfFrame;
                        try
                        {
                            co.Step();
                        }
                        catch
                        {
                            co.done = true;
                            throw;
                        }
                    });
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static int FrameCount => _frame;

        internal static void StopInactiveCoroutines()
        {
            foreach (var co in Coroutines.Where(c => !c.owner.gameObject.activeInHierarchy)) co.done = true;
        }

        internal static void LoadScene(int index)
        {
            if (index < 0 || index >= SceneNames.Length) Debug.LogError($"Scene {index} is not in the build list");
            else _sceneToLoad = index;
        }

        static void LoadPendingScene()
        {
            if (_sceneToLoad is not int index) return;
            _sceneToLoad = null;
            foreach (var go in Objects.Where(g => g.transform.parent is null && !g.kept).ToList()) DestroyTree(go);
            Coroutines.RemoveAll(c => c.owner.destroyed);
            ActiveScene = new Scene(index, SceneNames[index]);
            _loading = true;
            try
            {
                SceneManager.RaiseSceneLoaded(ActiveScene);
            }
            finally
            {
                _loading = false;
            }
            // As the scene's objects all exist before any Awake, they wake in the order they were made.
            foreach (var go in Objects.Where(g => g.activeInHierarchy).ToList()) AwakeComponents(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            go.transform._parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            Objects.Remove(go);
        }

        internal static void MakePrefab(GameObject go)
        {
            go.prefab = true;
            Objects.Remove(go);
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
        }

        /// <summary>Calls Awake on the components of an active object and its children that have not had
        /// it yet; while a scene loads, Awake waits until the host has laid the scene out.</summary>
        internal static void Awaken(GameObject go)
        {
            if (go.prefab || go.destroyed || _loading || !go.activeInHierarchy) return;
            AwakeComponents(go);
            foreach (Transform child in go.transform) Awaken(child.gameObject);
        }

        static void AwakeComponents(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList())
            {
                mb.awoken = true;
                Safe(() => mb.Call("Awake"));
            }
        }

        /// <summary>Copies a hierarchy with its components and their serialized fields; references into
        /// the copied hierarchy point at the copies.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name += "(Clone)";
            // Other public or SerializeField fields keep the same reference, so a plain
            // serializable class is shared by both copies, unlike Unity, which copies it.
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform))
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            if (parent is null) Awaken(copy);
            else copy.transform.SetParent(parent, false);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            if (!source.activeSelf) go.SetActive(false);
            var from = (RectTransform)source.transform;
            var to = (RectTransform)go.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            map[source] = go;
            map[from] = to;
            foreach (var c in source.components.Where(c => c is not Transform))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in from)
            {
                var copy = CopyTree(child.gameObject, map);
                copy.transform._parent = to;
                to.children.Add(copy.transform);
            }
            return go;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case UnityEventBase e:
                    // Copies get a new, empty event, dropping all listeners. Unity keeps an
                    // event's persistent listeners.
                    return Activator.CreateInstance(e.GetType());
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType()!, a.Length);
                    for (var i = 0; i < a.Length; i++) array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList l when l.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(Map(item, map));
                    return list;
                default:
                    return value;
            }
        }
    }
}

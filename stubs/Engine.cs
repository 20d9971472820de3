// Stand-in for the Unity engine (not Unity): its object model, Instantiate, the lifecycle messages,
// coroutines on simulated time, scenes and prefabs. Rendering and physics are not rebuilt.
// The class Engine is this stand-in's own API for the host program; Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// Returns the bare name, whereas Unity's ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored here, whereas Unity gives the clone that rotation.
            var clone = Instantiate(original);
            (clone is GameObject go ? go.transform : ((Component)(Object)clone).transform).position = position;
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool live;
        private bool active = true;
        public int layer;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            live = !Engine.buildingPrefab;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (live) Engine.objects.Add(this);
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        internal GameObject(GameObject original)
        {
            // The clone keeps the original's name, whereas Unity adds "(Clone)" to it.
            name = original.name;
            active = original.active;
            layer = original.layer;
            live = !Engine.buildingPrefab;
            if (live) Engine.objects.Add(this);
        }

        internal void SetTransform(Transform t) { transform = t; }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(transform);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (live) Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }

        /// <summary>
        /// Inactive children are included here, whereas Unity's GetComponentsInChildren leaves them
        /// out unless asked to include them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            foreach (var child in transform.children) list.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            // World position uses only the parents' positions and scales; unlike in Unity,
            // rotation plays no part.
            get { return parentTransform is null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform is null) { localPosition = value; return; }
                var s = parentTransform.lossyScale;
                var d = value - parentTransform.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            if (!(parentTransform is null)) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (!(newParent is null)) newParent.children.Add(this);
            position = world;
            Engine.Refresh(this);
        }

        /// <summary>
        /// Only adds to the stored angles and moves nothing, whereas Unity rotates the transform
        /// and its children with it.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { eulerAngles += axis * angle; }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started, enabledState;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal double resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Engine
    {
        internal static bool buildingPrefab;
        internal static List<GameObject> objects = new List<GameObject>();
        private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        private static bool loading, inFrame, endOfFramePhase;
        private static string pendingScene;

        internal static double time;
        public static int Frame { get; private set; }
        public static string CurrentScene { get; private set; }
        /// <summary>Exceptions thrown by the scripts, logged and passed over as Unity does.</summary>
        public static readonly List<string> Errors = new List<string>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string name, Func<GameObject> build) { prefabBuilders[name] = build; prefabs.Remove(name); }

        /// <summary>Builds objects that are not part of the running scene, as a prefab is.</summary>
        public static T Prefab<T>(Func<T> build)
        {
            bool was = buildingPrefab;
            buildingPrefab = true;
            try { return build(); } finally { buildingPrefab = was; }
        }

        internal static Object LoadPrefab(string name)
        {
            if (!prefabs.TryGetValue(name, out var prefab) && prefabBuilders.TryGetValue(name, out var build))
                prefabs[name] = prefab = Prefab(build);
            return prefab;
        }

        /// <summary>Live objects of the running scene.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        public static T Find<T>() { return Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null); }

        public static void Load(string name)
        {
            pendingScene = null;
            foreach (var go in objects.ToList())
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.enabledState))
                {
                    b.enabledState = false;
                    Send(b, "OnDisable");
                }
                // Unloading sends OnDisable but never OnDestroy, which Unity also sends to the
                // objects of an unloaded scene.
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            CurrentScene = name;
            loading = true;
            try { scenes[name](); } finally { loading = false; }
            foreach (var go in objects.Where(o => o.transform.parent is null).ToList()) Refresh(go.transform);
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        public static bool Pending
        {
            get { return pendingScene != null || coroutines.Any(c => !c.done) || behaviours.Any(b => b.enabledState && !b.started); }
        }

        /// <summary>Steps frames while anything is pending; returns the frames stepped.</summary>
        public static int RunUntilIdle(int maxFrames = 200000)
        {
            int n = 0;
            while (Pending && n < maxFrames) { Step(); n++; }
            return n;
        }

        public static void Run(float seconds)
        {
            double end = time + seconds;
            while (time < end - 1e-6) Step();
        }

        public static void Step()
        {
            Frame++;
            time += Time.deltaTime;
            inFrame = true;
            foreach (var b in behaviours.ToList())
            {
                if (!b.enabledState) continue;
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                if (b.enabledState) Send(b, "Update");
            }
            foreach (var c in coroutines.ToList())
                if (!c.done && !c.endOfFrame && c.resumeFrame <= Frame && time >= c.resumeTime - 1e-9) Advance(c);
            foreach (var b in behaviours.ToList())
                if (b.enabledState && b.started) Send(b, "LateUpdate");
            endOfFramePhase = true;
            foreach (var c in coroutines.ToList())
                if (!c.done && c.endOfFrame && c.resumeFrame <= Frame) Advance(c);
            endOfFramePhase = false;
            coroutines.RemoveAll(c => c.done);
            behaviours.RemoveAll(b => b.destroyed);
            inFrame = false;
            if (pendingScene != null) Load(pendingScene);
        }

        /// <summary>Sends OnApplicationPause to the running scene, as the player does.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabledState).ToList())
                Send(b, "OnApplicationPause", paused);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (Ticks(b)) behaviours.Add(b);
                if (!loading && c.gameObject.activeInHierarchy) Enable(b);
            }
        }

        internal static void Refresh(Transform t)
        {
            if (!t.gameObject.live || loading) return;
            Refresh(t, t.parent is null || t.parent.gameObject.activeInHierarchy);
        }

        private static void Refresh(Transform t, bool parentActive)
        {
            bool active = parentActive && t.gameObject.activeSelf;
            foreach (var c in t.gameObject.components.ToList())
            {
                if (!(c is MonoBehaviour b)) continue;
                if (active && !b.enabledState) Enable(b);
                else if (!active && b.enabledState)
                {
                    b.enabledState = false;
                    StopCoroutines(b);
                    Send(b, "OnDisable");
                }
            }
            foreach (var child in t.children.ToList()) Refresh(child, active);
        }

        private static void Enable(MonoBehaviour b)
        {
            b.enabledState = true;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledState) Send(b, "OnEnable");
        }

        private static bool Ticks(MonoBehaviour b)
        {
            var t = b.GetType();
            return Method(t, "Start") != null || Method(t, "Update") != null || Method(t, "LateUpdate") != null;
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return methods[(type, name)] = m;
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var m = Method(b.GetType(), message);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        private static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Debug.LogError(e.ToString());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.enabledState)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                return;
            }
            // Only WaitForEndOfFrame and WaitForSeconds are honoured here. Any other yielded
            // value, a Coroutine included, resumes on the next frame, whereas Unity waits for a
            // yielded coroutine to finish.
            var current = c.routine.Current;
            c.endOfFrame = current is WaitForEndOfFrame;
            c.resumeFrame = c.endOfFrame && inFrame && !endOfFramePhase ? Frame : Frame + 1;
            c.resumeTime = current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static Object Clone(Object original)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var sources = new List<GameObject>();
            Collect(root.transform, sources);
            foreach (var go in sources)
            {
                var clone = new GameObject(go);
                map[go] = clone;
                foreach (var c in go.components)
                    map[c] = RuntimeHelpers.GetUninitializedObject(c.GetType());
            }
            foreach (var go in sources)
            {
                var clone = (GameObject)map[go];
                clone.SetTransform((Transform)map[go.transform]);
                foreach (var c in go.components)
                {
                    var copy = (Component)map[c];
                    // Every instance field is copied, private unserialized ones too, and plain
                    // class objects are shared rather than copied. Unity copies only serialized
                    // fields and gives serializable classes their own copy.
                    foreach (var f in Fields(c.GetType())) f.SetValue(copy, Map(f.GetValue(c), map));
                    copy.destroyed = false;
                    if (copy is MonoBehaviour b) b.awoken = b.started = b.enabledState = false;
                    clone.components.Add(copy);
                }
            }
            var rootClone = ((GameObject)map[root]).transform;
            rootClone.parentTransform = null;
            rootClone.localPosition = root.transform.position;
            if (rootClone.gameObject.live)
            {
                foreach (var go in sources)
                    foreach (var c in ((GameObject)map[go]).components.OfType<MonoBehaviour>().Where(Ticks)) behaviours.Add(c);
                Refresh(rootClone);
            }
            return (Object)map[original];
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var child in t.children) Collect(child, list);
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var result)) return result;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
            return fields[type] = list.ToArray();
        }

        private static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object) return map.TryGetValue(value, out var mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Map(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1 / targetFrameRate seconds, or 1/30 when no rate is set,
        /// instead of the measured frame time.
        /// </summary>
        public static float deltaTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }
        /// <summary>
        /// Always equal to deltaTime, since there is no timeScale here.
        /// </summary>
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float time { get { return (float)Engine.time; } }
    }

    public static class Resources
    {
        /// <summary>
        /// The path is only looked up among registered prefab names, giving null otherwise, whereas
        /// Unity loads assets from Resources folders.
        /// </summary>
        public static Object Load(string path) { return Engine.LoadPrefab(path); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}

// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.SceneManagement):
// a plain runtime with the members the game calls and the host's few (Engine). Objects, the
// message lifecycle, coroutines, Invoke, the fixed step, scenes, raycasts and PlayerPrefs behave
// as the game relies on; nothing is drawn. Time is game time, advanced by the host frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroys the object (the game only destroys GameObjects) at the end of the frame.</summary>
        public static void Destroy(GameObject o) { if (o) Engine.toDestroy.Add(o); }

        /// <summary>
        /// For an object that has a parent, this marks the whole root hierarchy as persistent.
        /// Unity applies DontDestroyOnLoad only to root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => Engine.GameObjectOf(o).transform.root.gameObject.dontDestroy = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components of active objects are searched. A type that is not a component, such as
        /// GameObject or a ScriptableObject, always gives an empty array here, whereas Unity finds
        /// those too.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Copies the object with its children and their public fields; references inside the copy
        /// point at the copy. The copy is in the active scene and awake at once.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = Engine.GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Clone(source, parent, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
                Engine.CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (!Engine.building && copy.activeInHierarchy) Engine.Wake(copy);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, dontDestroy, asset;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
            if (Engine.building) Engine.built.Add(this);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && !asset && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Awake and OnEnable, or OnDisable, follow at once as in the engine.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (Engine.building || asset || destroyed) return;
            if (!was && activeInHierarchy) Engine.Wake(this);
            else if (was && !value) Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (!Engine.building && c is MonoBehaviour b && activeInHierarchy) Engine.WakeBehaviour(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The object itself first, then its active children depth first.</summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Engine.Walk(gameObject, g => found.AddRange(g.components.OfType<T>()), g => g == gameObject || g.activeSelf);
            return found.ToArray();
        }
    }

    public class Transform : Component
    {
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Vector3 position
        {
            // Parent rotation and scale are ignored: the world position is just the sum of local
            // positions up the chain. Unity's Transform applies each parent's rotation and scale.
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }

        /// <summary>Setting it keeps the world position, as in the engine.</summary>
        public Transform parent
        {
            get => parentValue;
            set { Vector3 world = position; SetParentKeepLocal(value); position = world; }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (worldPositionStays) parent = p; else SetParentKeepLocal(p);
        }

        internal void SetParentKeepLocal(Transform p)
        {
            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);
        }

        public Transform root => parentValue == null ? this : parentValue.root;
        /// <summary>
        /// Always the world x axis, whereas Unity's Transform.right turns with the object's
        /// rotation.
        /// </summary>
        public Vector3 right => Vector3.right;
        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy && !Engine.building)
                {
                    if (value) Engine.Enable(b); else Engine.Disable(b);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            // On an inactive object the coroutine is returned but never stepped. Unity instead
            // logs an error and does not start it.
            if (!gameObject.activeInHierarchy) return c;
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        public void StopAllCoroutines() => Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(c => c.done = true);

        /// <summary>Calls the named method, private ones too, after time seconds.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs, whereas Unity's CreateInstance also calls Awake and OnEnable
        /// on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal float resumeAt;
        internal int steppedFrame, steppedFixed;
        internal bool done;
    }

    public class YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }

    /// <summary>The host's side of the engine: it registers the scenes and advances time.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> built = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool building;
        internal static AsyncOperation pendingLoad;
        static int frame, fixedCount;
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds scene N's objects; the engine wakes them afterwards.</summary>
        public static Action<int> SceneBuilder;
        public static float frameTime = 1f / 60f;

        /// <summary>Marks a built object as an asset (a prefab): not in the scene, never woken.</summary>
        public static GameObject Asset(GameObject g)
        {
            Walk(g, o => { o.asset = true; objects.Remove(o); built.Remove(o); }, o => true);
            return g;
        }

        /// <summary>Starts the game as the player would: scene 0 loads.</summary>
        public static void Boot() => LoadScene(0);

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - frameTime / 2; t += frameTime) Frame();
        }

        /// <summary>Destroys everything, the persistent objects too, and sets time back to 0.</summary>
        public static void Reset()
        {
            foreach (var g in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear(); toDestroy.Clear(); coroutines.Clear(); invokes.Clear();
            pendingLoad = null;
            SceneManager.Clear();
            Time.time = Time.deltaTime = fixedTime = 0;
            frame = fixedCount = 0;
            PlayerPrefs.loadedFrom = null;
        }

        public static void Frame()
        {
            frame++;
            RunStarts();
            float end = Time.time + frameTime;
            while (fixedTime + Time.fixedDeltaTime <= end + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                fixedCount++;
                Time.time = fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Behaviours().Where(b => b.started)) if (Running(b)) Send(b, "FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate && c.steppedFixed < fixedCount);
            }
            Time.time = end;
            Time.deltaTime = frameTime;
            RunStarts();
            foreach (var b in Behaviours().Where(b => b.started)) if (Running(b)) Send(b, "Update");
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                if (!invokes.Remove(i) || !i.owner) continue;
                Method(i.owner.GetType(), i.method).Invoke(i.owner, null);
            }
            Resume(c => c.steppedFrame < frame && (c.wait == null || c.wait is WaitForSeconds && c.resumeAt <= Time.time));
            EndOfFrame();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.EndFrame();
        }

        static void EndOfFrame()
        {
            foreach (var g in toDestroy.ToList()) DestroyNow(g);
            toDestroy.Clear();
            var op = pendingLoad;
            if (op == null) return;
            if (op.progress >= 0.9f && op.allowSceneActivation)
            {
                pendingLoad = null;
                LoadScene(op.sceneIndex);
                op.progress = 1f;
                op.isDone = true;
            }
            else op.progress = Math.Min(0.9f, op.progress + 0.05f);
        }

        /// <summary>
        /// Destroys all but the persistent objects, builds the scene, wakes it, raises sceneLoaded;
        /// Start follows in the next frame.
        /// </summary>
        internal static void LoadScene(int index)
        {
            foreach (var g in objects.Where(o => o.transform.parent == null && !o.dontDestroy).ToList()) DestroyNow(g);
            built.Clear();
            building = true;
            try { SceneBuilder(index); }
            finally { building = false; }
            SceneManager.active = new Scene(index);
            foreach (var g in built.Where(o => o.transform.parent == null).ToList()) Wake(g);
            built.Clear();
            SceneManager.RaiseLoaded();
        }

        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        static bool Running(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            foreach (var b in Behaviours().Where(b => b.awoken && !b.started))
                if (Running(b)) { b.started = true; Send(b, "Start"); }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.ToList())
            {
                if (!c.done && (!c.owner || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (!c.done && due(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Step(Coroutine c)
        {
            c.steppedFrame = frame;
            c.steppedFixed = fixedCount;
            if (c.done || !c.routine.MoveNext()) { c.done = true; return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        internal static void Walk(GameObject g, Action<GameObject> visit, Func<GameObject, bool> enter)
        {
            if (!enter(g)) return;
            visit(g);
            foreach (var child in g.transform.children.ToList()) Walk(child.gameObject, visit, enter);
        }

        /// <summary>Awake then OnEnable for each behaviour of each newly active object.</summary>
        internal static void Wake(GameObject g) =>
            Walk(g, o => { foreach (var b in o.components.OfType<MonoBehaviour>().ToList()) WakeBehaviour(b); }, o => o.activeSelf && !o.destroyed);

        internal static void WakeBehaviour(MonoBehaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.destroyed) Enable(b);
        }

        /// <summary>OnDisable for each enabled behaviour; their coroutines stop.</summary>
        internal static void Sleep(GameObject g) =>
            Walk(g, o =>
            {
                foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    Disable(b);
                    foreach (var c in coroutines.Where(c => c.owner == b)) c.done = true;
                }
            }, o => o == g || o.activeSelf);

        internal static void Enable(MonoBehaviour b)
        {
            if (b.enabledCalled || !b.gameObject.activeInHierarchy) return;
            b.enabledCalled = true;
            Send(b, "OnEnable");
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Send(b, "OnDisable");
        }

        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            if (g.activeInHierarchy) Sleep(g);
            Walk(g, o =>
            {
                foreach (var c in o.components.ToList())
                {
                    if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                    c.destroyed = true;
                }
                o.destroyed = true;
                objects.Remove(o);
            }, o => true);
            g.transform.SetParentKeepLocal(null);
        }

        static void Send(Component c, string message) => Method(c.GetType(), message)?.Invoke(c, null);

        static MethodInfo Method(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        internal static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        internal static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelfValue = source.activeSelfValue };
            copy.transform.SetParentKeepLocal(parent);
            copy.transform.localPosition = source.transform.localPosition;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                n.name = copy.name;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>
        /// Public fields (and the engine's own components' state) are copied; arrays are copied too,
        /// and references into the original hierarchy point at the copy.
        /// </summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public fields of game types are copied, so a private field marked for
                    // serialization keeps its default in the copy. Unity's Instantiate copies such
                    // fields.
                    if (!(f.IsPublic || engineType) || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
            if (value is Array a && !(value is string))
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
                return n;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>max is excluded; with max below min the range runs downwards: (-1,-4) gives -1, -2 or -3.</summary>
        public static int Range(int min, int max) => min == max ? min : min < max ? rng.Next(min, max) : min - rng.Next(0, min - max);
        /// <summary>
        /// The result is always below max and never equal to it, whereas Unity's float Range can
        /// return max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        /// <summary>Critically damped spring toward target (the engine's documented behaviour).</summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime, x = omega * Time.deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if ((target - current > 0f) == (output > target)) { output = target; currentVelocity = 0f; }
            return output;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider on an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                Vector3 c = box.transform.position + box.center;
                float near = 0, far = float.MaxValue;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { c.x - box.size.x / 2, c.y - box.size.y / 2, c.z - box.size.z / 2 };
                float[] hi = { c.x + box.size.x / 2, c.y + box.size.y / 2, c.z + box.size.z / 2 };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-6f) { if (o[i] < lo[i] || o[i] > hi[i]) far = -1; continue; }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray whose origin lies inside a box hits it at distance 0, while Unity's
                // Physics.Raycast does not report colliders that contain the origin. Distance here
                // is in multiples of the direction vector, which this Ray leaves as given, whereas
                // Unity's Ray normalizes it.
                if (near <= far && near < hit.distance) hit = new RaycastHit { collider = box, distance = near };
            }
            return hit.collider != null;
        }
    }

    /// <summary>Keeps what it is told: the last trigger, floats and bools.</summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public string lastTrigger;
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// string.GetHashCode can differ from run to run in .NET, so these ids are not stable
        /// between runs as Unity's are and must not be stored.
        /// </summary>
        public static int StringToHash(string name) { int h = name.GetHashCode(); names[h] = name; return h; }
        public void SetTrigger(string name) => lastTrigger = name;
        public void SetTrigger(int id) => lastTrigger = names[id];
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetFloat(int id, float value) => floats[names[id]] = value;
        public void SetBool(int id, bool value) => bools[names[id]] = value;
    }

    public class AudioClip : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public int plays;
        public AudioClip lastClip;
        public bool isPlaying;
        /// <summary>
        /// No clip plays, and isPlaying stays true until Stop, whereas Unity clears it when the
        /// clip ends.
        /// </summary>
        public void Play() { plays++; isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { plays++; lastClip = clip; }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public struct MainModule { }
        public MainModule main => new MainModule();
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
        public void Clear(bool withChildren = true) { }
    }

    public class LensFlare : Behaviour { }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        static string dataPath;
        public static string identifier = "com.arcade.game";
        public static int targetFrameRate;
        public static bool quitting;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;

        /// <summary>Four folders under the home folder, as on a desktop; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "ArcadeStudio", "Game");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        /// <summary>
        /// Only prints the address; nothing is opened, unlike Unity, which hands it to the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[browser] opens " + url);
        /// <summary>
        /// The program keeps running; only the quitting flag and a printed line show the call,
        /// while Unity ends the player.
        /// </summary>
        public static void Quit() { quitting = true; Console.WriteLine("[app] quits"); }
    }

    /// <summary>Keeps its values in a file in the persistent data path, written on every change.</summary>
    public static class PlayerPrefs
    {
        internal static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "prefs");
                if (loadedFrom == file) return values;
                loadedFrom = file;
                values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? int.Parse(v) : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllLines(loadedFrom ?? Path.Combine(Application.persistentDataPath, "prefs"), Values.Select(p => p.Key + "\t" + p.Value));
    }

    public struct Resolution { public int width, height; }

    public static class Screen
    {
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
        /// <summary>
        /// Both stay 0 until SetResolution is called, whereas Unity reports the window's actual
        /// size.
        /// </summary>
        public static int width, height;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Cursor { public static bool visible = true; }
    public static class Input { public static int touchCount; }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute { public string fileName, menuName; }

    /// <summary>Sign-in succeeds for the local player; scores and achievements are kept and printed.</summary>
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated;
            public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        }

        public static LocalUser localUser = new LocalUser();
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        public static HashSet<string> achievements = new HashSet<string>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            Console.WriteLine($"[google play] score {score} on {board}");
            callback(true);
        }

        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            if (progress >= 100 && achievements.Add(id)) Console.WriteLine("[google play] achievement unlocked: " + id);
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[google play] leaderboard:");
            foreach (var s in scores) Console.WriteLine($"  {s.Key}: {s.Value}");
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke() { foreach (var a in listeners.ToList()) a(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; }
        public Scene(int index) { buildIndex = index; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        internal static Scene active;
        static event Action<Scene, LoadSceneMode> loaded;
        public static event Action<Scene, LoadSceneMode> sceneLoaded { add => loaded += value; remove => loaded -= value; }

        internal static void RaiseLoaded() => loaded?.Invoke(active, LoadSceneMode.Single);
        internal static void Clear() { loaded = null; active = default; }
        public static Scene GetActiveScene() => active;

        /// <summary>Progress climbs frame by frame to 0.9; the load happens once activation is allowed.</summary>
        public static AsyncOperation LoadSceneAsync(int index) => Engine.pendingLoad = new AsyncOperation { sceneIndex = index };
    }
}

// Stand-in for the Unity engine (not Unity itself): the player loop that a host drives. Scenes are built by
// builders that the host registers; each frame is one fixed step; coroutines, messages found by name and
// destruction at the end of the frame follow Unity's order. Engine is this stand-in's own host interface.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Loading finishes inside the call here, so isDone is always true and progress is always
        /// 1. In Unity an async load completes on a later frame.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
    }
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal List<IEnumerator> routines = new List<IEnumerator>();
        internal object waitingOn;
        internal float wakeTime;
        internal int readyFrame;
        internal bool done;
    }

    public static class Engine
    {
        class Build { public List<GameObject> made = new List<GameObject>(); public Scene scene; public bool asset; }

        static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Stack<Build> builds = new Stack<Build>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static List<Scene> loadedScenes = new List<Scene>();
        internal static Scene activeScene;
        internal static Scene dontDestroyScene = new Scene { name = "DontDestroyOnLoad" };
        internal static float levelLoadTime;
        static bool afterFixed;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        /// <summary>Registers the builder that makes the scene of that name when it is loaded.</summary>
        public static void AddScene(string name, Action build) { builders[name] = build; }

        /// <summary>Makes a prefab: an asset that is not in a scene, not found and not updated, only instantiated.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject prefab = null;
            built(() => prefab = build(), null, true);
            return prefab;
        }

        /// <summary>Forgets every object, scene, coroutine and key, sets the clock back to zero and the build to a player's.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) if (!g.destroyed && !g.isAsset && g.transform.parent == null) destroyNow(g);
            objects.Clear(); coroutines.Clear(); destroyQueue.Clear(); builders.Clear(); builds.Clear(); loadedScenes.Clear();
            activeScene = null; quitRequested = false; afterFixed = false; Debug.isDebugBuild = false;
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0; levelLoadTime = 0;
            Input.held = new HashSet<KeyCode>(); Input.previous = new HashSet<KeyCode>();
            PlayerPrefs.forget();
        }

        /// <summary>Runs one frame with those keys held.</summary>
        public static void Frame(params KeyCode[] held)
        {
            Input.previous = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            Time.frameCount++;
            // Here every frame lasts exactly one fixed step of scaled time and runs at most one
            // FixedUpdate pass. Unity measures deltaTime from real frame time and can run zero or
            // several fixed steps in one frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            afterFixed = false;

            foreach (MonoBehaviour b in behaviours(false))
            {
                b.started = true;
                if (send(b, "Start") is IEnumerator routine) startCoroutine(b, routine, "Start");
            }
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour b in behaviours(true)) send(b, "FixedUpdate");
                resume(true);
            }
            afterFixed = true;
            foreach (MonoBehaviour b in behaviours(true)) send(b, "Update");
            resume(false);
            foreach (MonoBehaviour b in behaviours(true)) send(b, "LateUpdate");
            // OnGUI is sent once per frame here. Unity calls it several times per frame, once for
            // each GUI event such as layout and repaint.
            foreach (MonoBehaviour b in behaviours(true)) send(b, "OnGUI");

            foreach (var pending in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(pending);
                destroyNow(pending.Key);
            }
        }

        static IEnumerable<MonoBehaviour> behaviours(bool started)
        {
            foreach (GameObject g in liveObjects().ToList())
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                    if (!b.destroyed && b.awoken && b.started == started && b.enabled && g.activeInHierarchy) yield return b;
        }

        internal static object send(Component c, string message)
        {
            string key = c.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void register(GameObject g)
        {
            objects.Add(g);
            if (builds.Count > 0) builds.Peek().made.Add(g);
            else { g.homeScene = activeScene; g.awoken = true; }
        }

        internal static IEnumerable<GameObject> liveObjects()
        {
            return objects.Where(g => !g.destroyed && !g.isAsset && g.scene != null);
        }

        internal static IEnumerable<Object> findObjects(Type type)
        {
            foreach (GameObject g in liveObjects().Where(g => g.activeInHierarchy).ToList())
            {
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToList()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void awake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            send(b, "Awake");
        }

        internal static void awakeTree(GameObject g)
        {
            if (!g.awoken || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToList()) awake(c);
            foreach (Transform child in g.transform.children.ToList()) awakeTree(child.gameObject);
        }

        // Runs make; the objects it makes get Awake once it is done, or become assets, or join an outer build.
        static void built(Action make, Scene scene, bool asset = false)
        {
            Build b = new Build { scene = scene, asset = asset || builds.Count > 0 && builds.Peek().asset };
            builds.Push(b);
            try { make(); }
            finally { builds.Pop(); }
            Build outer = builds.Count > 0 ? builds.Peek() : null;
            foreach (GameObject g in b.made)
            {
                g.isAsset = b.asset;
                if (b.asset) continue;
                outer?.made.Add(g);
                if (g.transform.parent == null) g.homeScene = outer?.scene ?? scene;
            }
            if (b.asset || outer != null) return;
            foreach (GameObject g in b.made) g.awoken = true;
            foreach (GameObject g in b.made)
                if (g.activeInHierarchy) foreach (Component c in g.components.ToList()) awake(c);
        }

        internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            built(() =>
            {
                copy = cloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList()) copyFields(pair.Key, pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, position.HasValue);
                if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            }, activeScene);
            return map[original];
        }

        static GameObject cloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            g.SetActive(source.activeSelf);
            map[source] = g; map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToList()) cloneTree(child.gameObject, g.transform, map);
            return g;
        }

        static void copyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || t.Assembly == typeof(Engine).Assembly || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(copy, remap(f.GetValue(source), map));
        }

        static object remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o is null ? null : map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(remap(item, map));
                return copy;
            }
            // A Dictionary field is copied into the clone here. Unity does not serialize
            // dictionaries, so Instantiate in Unity does not carry their contents over.
            if (value is IDictionary dict) return Activator.CreateInstance(value.GetType(), dict);
            return value;
        }

        internal static void destroyLater(Object obj, float when) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, when)); }

        internal static void destroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform tr) obj = tr.gameObject;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) destroyNow(child.gameObject);
                foreach (Component c in g.components.Where(c => !(c is Transform)).ToList()) destroyNow(c);
                g.transform.SetParent(null, false);
                g.transform.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    coroutines.RemoveAll(co => co.owner == b);
                    if (b.awoken) send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.routines.Add(routine);
            coroutines.Add(co);
            step(co);
            return co;
        }

        internal static void stopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { co.done = true; coroutines.Remove(co); }
        }

        static void resume(bool fixedStep)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if ((co.waitingOn is WaitForFixedUpdate) != fixedStep || Time.frameCount < co.readyFrame) continue;
                if (co.waitingOn is WaitForSeconds && Time.time < co.wakeTime - 0.0001f) continue;
                if (co.waitingOn is Coroutine other && !other.done) continue;
                step(co);
            }
        }

        static void step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.routines[co.routines.Count - 1];
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); moved = false; co.routines.Clear(); }
                if (co.done) return;
                if (!moved)
                {
                    co.routines.Remove(top);
                    if (co.routines.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.routines.Add(nested); continue; }
                co.waitingOn = current;
                co.readyFrame = Time.frameCount + (current is WaitForFixedUpdate && !afterFixed && Time.frameCount > 0 ? 0 : 1);
                if (current is WaitForSeconds wait) co.wakeTime = Time.time + wait.seconds;
                return;
            }
        }

        internal static AsyncOperation loadScene(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            if (mode == LoadSceneMode.Single) foreach (Scene s in loadedScenes.ToList()) unloadScene(s.name);
            Scene scene = new Scene { name = name };
            loadedScenes.Add(scene);
            if (activeScene == null) activeScene = scene;
            levelLoadTime = Time.time;
            built(build, scene);
            return new AsyncOperation();
        }

        internal static AsyncOperation unloadScene(string name)
        {
            Scene scene = loadedScenes.FirstOrDefault(s => s.name == name);
            if (scene == null) { Debug.LogError("Scene to unload is invalid"); return null; }
            loadedScenes.Remove(scene);
            foreach (GameObject g in liveObjects().Where(g => g.scene == scene && g.transform.parent == null).ToList()) destroyNow(g);
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Scene is a class here, so a scene reference can be null, and GetActiveScene returns null
    /// before any load. Unity's Scene is a struct, which always has a value.
    /// </summary>
    public class Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Engine.activeScene; }
        /// <summary>
        /// The builder runs before this returns, so the scene's active objects already exist and
        /// have had Awake. Unity's LoadSceneAsync creates them on later frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.loadScene(sceneName, mode); }
        /// <summary>
        /// The scene's root objects are destroyed at once here, with OnDestroy, rather than over
        /// later frames as in Unity.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Engine.unloadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    // Collectible scripts name this namespace; none of its types are called.
    internal static class Namespace { }
}

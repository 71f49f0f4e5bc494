// Stand-in for the engine's player loop. Not engine API: the control surface that the Player (the
// start) and the tests use to play the engine's part: settings, frames, scenes in the build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Settings the Player fills in before the game starts.
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor;
        public static string persistentDataPath = "";
        public static string streamingAssetsPath = "";
        public static string dataPath = "";
        public static string resourcesPath = "";
        /// <summary>Folder of scene data: "&lt;scene&gt;.json" lists the objects of a scene that are inactive when it loads.</summary>
        public static string scenesPath = "";
        public static string version = "1.0.0";
        public static string deviceUniqueIdentifier = "0000000000000000";
        public static int screenWidth = 720;
        public static int screenHeight = 1280;
        /// <summary>Scenes in the build: these load (as blank placeholders); others are refused.</summary>
        public static readonly HashSet<string> buildScenes = new HashSet<string>();
        public static bool quitRequested;

        /// <summary>
        /// Every frame lasts this fixed time and runs exactly one FixedUpdate pass and one physics
        /// step, while Unity's frame time varies and it runs as many fixed steps as fit into it,
        /// none on some frames.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static SceneData s_DontDestroyScene;
        static SceneData s_ActiveScene;
        static string s_PendingScene;
        static LoadSceneMode s_PendingMode;

        static double s_Time;
        internal static float time
        {
            get { return (float)s_Time; }
        }
        internal static int frameCount;
        internal static float timeScale = 1f;

        /// <summary>Raised each frame right after the Update pass (the tween plug-in advances its tweens here).</summary>
        public static event Action LateTick;
        /// <summary>Raised by Reset, before the world is thrown away (the tween plug-in drops its tweens here).</summary>
        public static event Action Resetting;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        static Engine()
        {
            Reset();
        }

        /// <summary>Throws the world away: objects, scenes, clock; a boot scene stands empty.</summary>
        public static void Reset()
        {
            if (Resetting != null)
            {
                Resetting();
            }
            s_Components.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_Scenes.Clear();
            s_PendingScene = null;
            s_Time = 0;
            frameCount = 0;
            timeScale = 1f;
            quitRequested = false;
            s_DontDestroyScene = new SceneData("DontDestroyOnLoad", false);
            s_ActiveScene = new SceneData("Launch", false);
            s_Scenes.Add(s_ActiveScene);
            Input.Reset();
            SceneManager.Reset();
            PlayerPrefs.Unload();
        }

        /// <summary>Runs the static methods marked [RuntimeInitializeOnLoadMethod], as the engine does at start.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            // Marked methods run in the order reflection lists them, with no load-type staging,
            // while Unity runs each at the stage its load type names.
            foreach (Type t in assembly.GetTypes())
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false).Length > 0)
                    {
                        Messages.Call(null, m, new object[0]);
                    }
                }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the condition holds; false if it never did within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames, int sleepMs = 0)
        {
            for (int i = 0; i < maxFrames && !quitRequested; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
                if (sleepMs > 0)
                {
                    System.Threading.Thread.Sleep(sleepMs);
                }
            }
            return condition();
        }

        /// <summary>One frame: scene load, Start, FixedUpdate and physics, mouse messages, Update, LateTick (tweens), Invoke, coroutines, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            frameCount++;
            // With timeScale 0 the clock stops, but FixedUpdate and the unscaled physics step
            // still run each frame, while Unity runs no fixed steps while time is frozen.
            s_Time += (double)FrameTime * timeScale;
            Input.BeginFrame();
            if (s_PendingScene != null)
            {
                DoLoadScene();
            }
            foreach (Behaviour b in Live())
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Messages.Send(b, "Start");
                }
            }
            foreach (Behaviour b in Live())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "FixedUpdate");
                }
            }
            foreach (Component c in s_Components.ToArray())
            {
                Rigidbody rb = c as Rigidbody;
                if (rb != null && !rb.m_Destroyed && rb.gameObject.activeInHierarchy && !SceneOf(rb.gameObject).localPhysics)
                {
                    rb.Simulate(FrameTime);
                }
            }
            Input.SendMouseEvents();
            foreach (Behaviour b in Live())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "Update");
                }
            }
            if (LateTick != null)
            {
                LateTick();
            }
            RunInvokes();
            ResumeCoroutines(false);
            foreach (Behaviour b in Live())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Send(b, "LateUpdate");
                }
            }
            foreach (Behaviour b in Live())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    // OnGUI is sent once a frame here, while Unity calls it several times a frame,
                    // once for each GUI event such as layout and repaint.
                    Messages.Send(b, "OnGUI");
                }
            }
            GUI.pressed = null;
            ResumeCoroutines(true);
            foreach (KeyValuePair<Object, float> d in s_DestroyQueue.ToArray())
            {
                if (d.Value <= time)
                {
                    s_DestroyQueue.Remove(d);
                    d.Key.DestroyNow();
                }
            }
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        static IEnumerable<Behaviour> Live()
        {
            foreach (Component c in s_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && !b.m_Destroyed && b.m_GameObject != null)
                {
                    yield return b;
                }
            }
        }

        internal static void Register(Component c)
        {
            s_Components.Add(c);
        }

        internal static Component[] AllComponents()
        {
            return s_Components.ToArray();
        }

        /// <summary>The scene an object stands in: its root's.</summary>
        internal static SceneData SceneOf(GameObject go)
        {
            return go.transform.root.gameObject.m_Scene;
        }

        /// <summary>One physics step for the bodies of one scene's active objects.</summary>
        internal static void SimulateScene(SceneData scene, float dt)
        {
            foreach (Component c in s_Components.ToArray())
            {
                Rigidbody rb = c as Rigidbody;
                if (rb != null && !rb.m_Destroyed && rb.gameObject.activeInHierarchy && SceneOf(rb.gameObject) == scene)
                {
                    rb.Simulate(dt);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            Coroutine co = new Coroutine(owner, routine);
            // An inactive owner gets back a coroutine already marked done and never scheduled,
            // while Unity logs the same error but returns null.
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
                s_Coroutines.Remove(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.owner == owner)
                {
                    StopCoroutine(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                co.lastFrame = frameCount;
                object current;
                try
                {
                    if (!co.routine.MoveNext())
                    {
                        Finish(co);
                        return;
                    }
                    current = co.routine.Current;
                }
                catch (Exception e)
                {
                    // A coroutine that throws ends there; one waiting on it waits on for good.
                    Debug.LogException(e);
                    co.done = true;
                    co.failed = true;
                    s_Coroutines.Remove(co);
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    current = StartCoroutine(co.owner, nested);
                }
                Coroutine child = current as Coroutine;
                if (child != null)
                {
                    if (child.done && !child.failed)
                    {
                        continue;
                    }
                    child.waiters.Add(co);
                }
                WaitForSeconds wait = current as WaitForSeconds;
                co.resumeAt = wait != null ? time + wait.m_Seconds : 0f;
                co.waitFor = current;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            s_Coroutines.Remove(co);
            foreach (Coroutine waiter in co.waiters.ToArray())
            {
                if (!waiter.done && ReferenceEquals(waiter.waitFor, co))
                {
                    waiter.waitFor = null;
                    Advance(waiter);
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.m_Destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    StopCoroutine(co);
                    continue;
                }
                object w = co.waitFor;
                if ((w is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame && co.lastFrame == frameCount)
                {
                    continue;
                }
                if (w is Coroutine)
                {
                    continue;
                }
                if (w is WaitForSeconds && time < co.resumeAt)
                {
                    continue;
                }
                if (w is AsyncOperation && !((AsyncOperation)w).isDone)
                {
                    continue;
                }
                if (w is CustomYieldInstruction && ((CustomYieldInstruction)w).keepWaiting)
                {
                    continue;
                }
                Advance(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { target = target, method = method, due = time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.OrderBy(x => x.due).ToArray())
            {
                if (e.due > time || !s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.target.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.due += e.repeat;
                }
                else
                {
                    s_Invokes.Remove(e);
                }
                MethodInfo m = Messages.Find(e.target.GetType(), e.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Messages.Call(e.target, m, new object[0]);
            }
        }

        // ---- scenes ----

        internal static SceneData ActiveSceneData
        {
            get { return s_ActiveScene; }
        }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            foreach (SceneData s in s_Scenes.ToArray())
            {
                yield return s;
            }
            yield return s_DontDestroyScene;
        }

        internal static IEnumerable<GameObject> LoadedRoots()
        {
            foreach (SceneData s in LoadedScenes())
            {
                foreach (GameObject go in s.roots.ToArray())
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in LoadedRoots())
            {
                foreach (GameObject go in Walk(root))
                {
                    yield return go;
                }
            }
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.m_Children.ToArray())
            {
                foreach (GameObject g in Walk(c.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void AddToActiveScene(GameObject go)
        {
            go.m_Scene = s_ActiveScene;
            s_ActiveScene.roots.Add(go);
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (root.m_Scene == null || root.m_Scene == s_DontDestroyScene)
            {
                return;
            }
            root.m_Scene.roots.Remove(root);
            root.m_Scene = s_DontDestroyScene;
            s_DontDestroyScene.roots.Add(root);
        }

        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            if (root.m_Scene != null)
            {
                root.m_Scene.roots.Remove(root);
            }
            root.m_Scene = scene;
            scene.roots.Add(root);
        }

        internal static void RequestLoadScene(string name, LoadSceneMode mode)
        {
            s_PendingScene = name;
            s_PendingMode = mode;
        }

        internal static SceneData CreateScene(string name)
        {
            SceneData s = new SceneData(name, false);
            s_Scenes.Add(s);
            return s;
        }

        internal static SceneData FindScene(string name)
        {
            return s_Scenes.FirstOrDefault(s => s.name == name);
        }

        static void DoLoadScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            if (!buildScenes.Contains(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (s_PendingMode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Scenes.ToArray())
                {
                    foreach (GameObject root in old.roots.ToArray())
                    {
                        root.DestroyNow();
                    }
                    old.isLoaded = false;
                    s_Scenes.Remove(old);
                }
            }
            SceneData scene = new SceneData(name, true);
            s_Scenes.Add(scene);
            if (s_PendingMode == LoadSceneMode.Single)
            {
                s_ActiveScene = scene;
            }
            // The scene's art is not here: one blank root stands for it and makes each object asked for.
            GameObject blankRoot = new GameObject(name, true);
            blankRoot.m_Placeholder = true;
            MoveToScene(blankRoot, scene);
            string data = System.IO.Path.Combine(scenesPath, name + ".json");
            if (System.IO.File.Exists(data))
            {
                using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(data)))
                {
                    foreach (System.Text.Json.JsonElement path in doc.RootElement.GetProperty("inactive").EnumerateArray())
                    {
                        Declare(scene, blankRoot.transform.Find(path.GetString())).gameObject.m_ActiveSelf = false;
                    }
                    System.Text.Json.JsonElement objects;
                    if (doc.RootElement.TryGetProperty("objects", out objects))
                    {
                        LayOut(scene, blankRoot, objects);
                    }
                }
            }
            SceneManager.RaiseSceneLoaded(new Scene(scene), s_PendingMode);
        }

        /// <summary>
        /// The scene data's layout of the few objects a person touches or that place others: each
        /// at its path, with its local "position", uniform "scale", "tag" and a "box" collider of
        /// that size.
        /// </summary>
        static void LayOut(SceneData scene, GameObject blankRoot, System.Text.Json.JsonElement objects)
        {
            foreach (System.Text.Json.JsonElement o in objects.EnumerateArray())
            {
                Transform t = Declare(scene, blankRoot.transform.Find(o.GetProperty("path").GetString()));
                System.Text.Json.JsonElement v;
                if (o.TryGetProperty("position", out v))
                {
                    t.localPosition = new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
                }
                if (o.TryGetProperty("scale", out v))
                {
                    t.localScale = Vector3.one * v.GetSingle();
                }
                if (o.TryGetProperty("tag", out v))
                {
                    t.gameObject.tag = v.GetString();
                }
                if (o.TryGetProperty("box", out v))
                {
                    t.gameObject.AddComponent<BoxCollider>().size = new Vector3(v[0].GetSingle(), v[1].GetSingle(), v[2].GetSingle());
                }
            }
        }

        /// <summary>Each object on the path from the blank root is known to the scene by its name (the first of a name).</summary>
        static Transform Declare(SceneData scene, Transform t)
        {
            for (Transform cur = t; cur != null && cur.parent != null; cur = cur.parent)
            {
                if (!scene.declared.ContainsKey(cur.name))
                {
                    scene.declared.Add(cur.name, cur);
                }
            }
            return t;
        }
    }

    /// <summary>A loaded scene's data. A placeholder scene answers lookups with blank objects.</summary>
    internal class SceneData
    {
        public readonly string name;
        public readonly bool placeholder;
        public bool isLoaded = true;
        public readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>Made with local 3D physics: its bodies move only when its PhysicsScene simulates.</summary>
        public bool localPhysics;
        /// <summary>The objects the scene's data places (and those on their paths), by name.</summary>
        public readonly Dictionary<string, Transform> declared = new Dictionary<string, Transform>();

        public SceneData(string name, bool placeholder)
        {
            this.name = name;
            this.placeholder = placeholder;
        }
    }
}

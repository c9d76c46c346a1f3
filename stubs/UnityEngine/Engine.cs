// Headless stand-in for the Unity engine (4.6 API shape): the host's side, which Unity has no name for.
// Scenes are registered as code that builds them; Step runs one frame; Reset/Restart give a fresh program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        public const float DefaultFrameTime = 1f / 60f;

        // Unscaled length of one frame, in seconds.
        public static float FrameTime = DefaultFrameTime;
        // Where PlayerPrefs are read from and written to on Save().
        public static string PrefsFile = "PlayerPrefs.prefs";
        // Where the Parse stand-in keeps its users and objects: read on first use, written after each change.
        public static string ParseFile = "Parse.json";
        // Records for tests.
        public static List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static List<Exception> Errors = new List<Exception>();
        // Every clip handed to AudioSource.Play, in order.
        public static List<AudioClip> PlayedClips = new List<AudioClip>();

        static List<GameObject> objects = new List<GameObject>();
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static int pendingLevel = -1;
        static AsyncOperation pendingOp;
        static float fixedAccum;

        // ---- scenes ----

        public static void RegisterScene(string name, Action build)
        {
            int i = SceneIndex(name);
            if (i >= 0)
            {
                scenes[i] = new KeyValuePair<string, Action>(name, build);
            }
            else
            {
                scenes.Add(new KeyValuePair<string, Action>(name, build));
            }
        }

        public static void LoadScene(string name)
        {
            int i = SceneIndex(name);
            if (i < 0)
            {
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            }
            OnMain(() => LoadNow(i));
        }

        // Game code runs under this scheduler, so the task continuations it registers (ContinueWith)
        // run on the engine's thread once a frame, after Update, as work queued for a main thread would.
        sealed class FrameScheduler : TaskScheduler
        {
            internal readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
            protected override void QueueTask(Task task) { queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }
            internal void Drain()
            {
                Task task;
                for (int n = 0; n < 10000 && queue.TryDequeue(out task); n++)
                {
                    TryExecuteTask(task);
                }
            }
        }

        static readonly FrameScheduler scheduler = new FrameScheduler();

        // Runs the action as game code on the engine's thread (see FrameScheduler).
        internal static void OnMain(Action action)
        {
            if (TaskScheduler.Current == scheduler)
            {
                action();
                return;
            }
            var task = new Task(action);
            task.RunSynchronously(scheduler);
            if (task.IsFaulted)
            {
                ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
            }
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLevel = index;
            pendingOp = op;
        }

        static void LoadNow(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.tr.parentTr == null && !go.assetRoot && !go.keep && !go.destroyed)
                {
                    DestroyGameObject(go);
                }
            }
            destroyQueue.RemoveAll(e => e.Key.destroyed);
            Application.level = index;
            Application.levelName = scenes[index].Key;
            scenes[index].Value();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                Messages.CallMessage(mb, "OnLevelWasLoaded", index);
            }
        }

        // ---- objects ----

        internal static void Register(GameObject go) { objects.Add(go); }

        // Every live scene object, active or not, in creation order (prefab assets excluded).
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && !go.IsAsset)
                    {
                        yield return go;
                    }
                }
            }
        }

        // Marks a GameObject tree as a prefab asset: outside the scene, no lifecycle, kept across loads.
        // Mark the root before adding components, and parent children to it before adding theirs.
        public static GameObject Prefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            go.assetRoot = true;
            Refresh(go);
            return go;
        }

        // Registers an object for Resources.Load(path).
        public static void AddResource(string path, Object obj) { Resources.registered[path] = obj; }

        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            foreach (Object o in LiveObjects(typeof(MonoBehaviour)))
            {
                yield return (MonoBehaviour)o;
            }
        }

        // ---- activation and lifecycle ----

        // Brings the object and its children in line with activeInHierarchy: Awake, OnEnable, OnDisable, coroutine stops.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.go == null || c.destroyed)
            {
                return;
            }
            bool live = c.go.activeInHierarchy;
            var mb = c as MonoBehaviour;
            if (mb != null && live && !mb.awoken)
            {
                mb.awoken = true;
                Messages.CallMessage(mb, "Awake");
                live = c.go.activeInHierarchy && !c.destroyed;
            }
            var b = c as Behaviour;
            if (b != null)
            {
                bool want = live && b.enabledFlag && !b.destroyed && (mb == null || mb.awoken);
                if (want != b.onState)
                {
                    b.onState = want;
                    if (mb != null)
                    {
                        Messages.CallMessage(mb, want ? "OnEnable" : "OnDisable");
                    }
                }
            }
            if (mb != null && !c.go.activeInHierarchy)
            {
                Coroutines.StopAll(mb);
            }
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action, bool needStarted)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.enabledFlag && !mb.destroyed && mb.awoken && mb.started == needStarted && go.activeInHierarchy)
                    {
                        action(mb);
                    }
                }
            }
        }

        static void RunStarts()
        {
            ForEachBehaviour(mb =>
            {
                if (mb.pendingDestroy || mb.go.pendingDestroy)
                {
                    return;
                }
                mb.started = true;
                var routine = Messages.CallMessage(mb, "Start") as IEnumerator;
                if (routine != null)
                {
                    Coroutines.Start(mb, routine, null);
                }
            }, false);
        }

        // A renderer whose bounds enter or leave the main camera's view sends OnBecameVisible / OnBecameInvisible.
        static void Visibility()
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            Vector3 c = cam.transform.position;
            float h = cam.orthographicSize, w = h * cam.aspect;
            foreach (Object o in LiveObjects(typeof(Renderer)))
            {
                var r = (Renderer)o;
                Bounds b = r.bounds;
                // Only Camera.main is tested, as an orthographic box in x and y that ignores z and
                // perspective, whereas Unity sends these messages when any camera's view starts or
                // stops containing the renderer.
                bool inView = r.enabled && Math.Abs(b.center.x - c.x) <= w + b.extents.x && Math.Abs(b.center.y - c.y) <= h + b.extents.y;
                if (inView != r.seen)
                {
                    r.seen = inView;
                    foreach (Component comp in r.go.components.ToArray())
                    {
                        if (comp is MonoBehaviour && !comp.destroyed)
                        {
                            Messages.CallMessage((MonoBehaviour)comp, inView ? "OnBecameVisible" : "OnBecameInvisible");
                        }
                    }
                }
            }
        }

        static void RunMessage(string name)
        {
            ForEachBehaviour(mb => Messages.CallMessage(mb, name), true);
        }

        // ---- the frame ----

        public static void Step()
        {
            OnMain(Frame);
        }

        static void Frame()
        {
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            RunStarts();
            if (Input.GetMouseButtonDown(0))
            {
                Physics2D.MouseDown(Input.mousePosition);
            }
            fixedAccum += Time.deltaTime;
            // Unity lets Time.maximumDeltaTime cap how much fixed time one frame catches up, but
            // this loop runs as many FixedUpdate steps as the accumulated time holds.
            while (Time.fixedDeltaTime > 0f && fixedAccum >= Time.fixedDeltaTime)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                RunMessage("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Coroutines.RunPhase(Wait.Fixed);
                Time.inFixed = false;
            }
            RunMessage("Update");
            scheduler.Drain();
            Coroutines.RunPhase(Wait.Frame);
            Coroutines.RunInvokes();
            RunMessage("LateUpdate");
            Visibility();
            Coroutines.RunPhase(Wait.EndOfFrame);
            RunDestroys();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                AsyncOperation op = pendingOp;
                pendingLevel = -1;
                pendingOp = null;
                LoadNow(level);
                if (op != null)
                {
                    op.prog = 1f;
                    op.done = true;
                }
            }
            Input.EndFrame();
        }

        // Steps frames until this much unscaled time has passed (also when Time.timeScale is 0).
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // ---- input ----

        // The key is down during the next frame and released in the one after.
        public static void PressKey(KeyCode key) { Input.queued.Add(key); }

        // Mouse position (screen pixels) and left button state from the next frame on.
        public static void SetMouse(Vector3 position, bool down)
        {
            Input.mousePos = position;
            Input.mouseWanted = down;
        }

        public static DeviceOrientation DeviceOrientation { get { return Input.orientation; } set { Input.orientation = value; } }

        // A uGUI click on this object: OnPointerClick of its IPointerClickHandler components.
        public static void Click(GameObject go)
        {
            OnMain(() => ClickNow(go));
        }

        static void ClickNow(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            var data = new PointerEventData(null);
            foreach (Component c in go.components.ToArray())
            {
                var handler = c as IPointerClickHandler;
                // Disabled components are called too, whereas Unity's ExecuteEvents skips a
                // Behaviour that is not active and enabled.
                if (handler != null && !c.destroyed)
                {
                    try
                    {
                        handler.OnPointerClick(data);
                    }
                    catch (Exception e)
                    {
                        Error(e);
                    }
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            obj.pendingDestroy = true;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.FindAll(e => e.Value <= Time.time);
                if (due.Count == 0)
                {
                    return;
                }
                destroyQueue.RemoveAll(e => e.Value <= Time.time);
                foreach (var e in due)
                {
                    DestroyNow(e.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            var mb = c as MonoBehaviour;
            if (b != null && b.onState)
            {
                b.onState = false;
                if (mb != null)
                {
                    Messages.CallMessage(mb, "OnDisable");
                }
            }
            if (mb != null)
            {
                if (mb.awoken)
                {
                    Messages.CallMessage(mb, "OnDestroy");
                }
                Coroutines.StopAll(mb);
                Coroutines.CancelInvoke(mb, null);
            }
            c.go.components.Remove(c);
            c.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed || go.dying)
            {
                return;
            }
            go.dying = true;
            Refresh(go);
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed)
                    {
                        if (mb.awoken)
                        {
                            Messages.CallMessage(mb, "OnDestroy");
                        }
                        Coroutines.StopAll(mb);
                        Coroutines.CancelInvoke(mb, null);
                    }
                }
            }
            if (go.tr.parentTr != null)
            {
                go.tr.parentTr.children.Remove(go.tr);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.tr.children)
            {
                Collect(child.gameObject, all);
            }
        }

        // ---- errors ----

        // An exception thrown by game code in a message, coroutine or Invoke: recorded (the first 100 also printed), the frame goes on.
        internal static void Error(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Errors.Add(e);
            if (Errors.Count <= 100)
            {
                Console.Error.WriteLine("[engine] " + e);
            }
        }

        // ---- fresh program ----

        // A new machine: all objects and scenes gone, engine, game, host, test and SDK statics back to their start,
        // PlayerPrefs and the Parse store emptied and their files deleted.
        public static void Reset()
        {
            Clear();
            if (File.Exists(PrefsFile))
            {
                File.Delete(PrefsFile);
            }
            File.Delete(ParseFile);
            Runtime.ResetStatics(true);
        }

        // A restart of the program on the same machine: as Reset, but PlayerPrefs and the Parse store are read again
        // from their files and the SDK stand-ins (the stubs' non-UnityEngine namespaces) keep their other statics.
        public static void Restart()
        {
            Clear();
            Runtime.ResetStatics(false);
            Parse.ParseServer.Unload();
        }

        static void Clear()
        {
            scheduler.queue.Clear();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects = new List<GameObject>();
            scenes = new List<KeyValuePair<string, Action>>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
            pendingLevel = -1;
            pendingOp = null;
            fixedAccum = 0f;
            FrameTime = DefaultFrameTime;
            OpenedUrls = new List<string>();
            QuitRequested = false;
            Errors = new List<Exception>();
            PlayedClips = new List<AudioClip>();
        }
    }
}

// Stands in for the Unity engine's player loop. Engine is not a Unity API: it is the host's part
// (scenes, prefabs, frames, touches, keys) plus the lifecycle that the rest of the stand-in uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// Every live GameObject, prefab objects included, in creation order.
        internal static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static int pendingLoad = -1;
        static bool building;
        static MonoBehaviour pointerTarget;

        /// Every exception that a message, coroutine, invoke or listener threw, in order.
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        public static string ActiveScene { get; private set; }
        internal static int ActiveSceneIndex { get; private set; } = -1;

        /// The live scene objects (no prefabs), active or not, in creation order.
        public static IEnumerable<GameObject> Objects
        {
            get { return Array.FindAll(all.ToArray(), IsScene); }
        }

        /// The PlayerPrefs file; setting it replaces the prefs with the file's (none when null or missing).
        public static string PrefsFile
        {
            get { return PlayerPrefs.file; }
            set { PlayerPrefs.Open(value); }
        }

        internal static bool IsScene(GameObject go)
        {
            return !go.destroyed && !go.IsPrefab;
        }

        // The host's part

        /// Registers a scene; its build index is the order added.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        /// A prefab root: in no scene, never awakened, updated or found; objects under it are prefab objects.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isPrefabRoot = true };
        }

        /// Loads build index 0 now.
        public static void Start()
        {
            LoadNow(0);
        }

        /// Frames of 1/60 s until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame(1f / 60f);
            }
        }

        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.elapsed += Time.deltaTime;
            Time.frameCount++;
            RunStarts();
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs exactly once per frame here, with that frame's scaled delta,
                // and not at all while Time.timeScale is 0. Unity runs FixedUpdate on its own
                // fixed timestep, which may mean zero or several calls in one frame.
                Broadcast("FixedUpdate");
                PhysicsWorld.Step(Time.deltaTime);
            }
            Broadcast("Update");
            foreach (Animator animator in Find<Animator>())
            {
                if (!animator.destroyed && animator.enabled && animator.gameObject.activeInHierarchy)
                {
                    animator.Advance(Time.deltaTime);
                }
            }
            RunCoroutines();
            RunInvokes();
            Input.ClearEdges();
            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                Array.ForEach(batch, DestroyNow);
            }
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadNow(index);
            }
        }

        /// Presses at a screen point: OnPointerDown to the topmost handler there, and mouse button 0.
        /// Pending Starts run first, as Unity's event system delivers input in a frame's Update.
        public static void Touch(float x, float y)
        {
            RunStarts();
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseHeld = true;
            Input.mouseDown = true;
            pointerTarget = PointerTarget(new Vector2(x, y));
            if (pointerTarget is IPointerDownHandler handler)
            {
                Safely(() => handler.OnPointerDown(Pointer()));
            }
        }

        /// Moves the press: OnDrag to the handler that Touch found.
        public static void Drag(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            if (pointerTarget is IDragHandler handler && !pointerTarget.destroyed)
            {
                Safely(() => handler.OnDrag(Pointer()));
            }
        }

        public static void Release()
        {
            Input.mouseHeld = false;
            Input.mouseUp = true;
            if (pointerTarget is IPointerUpHandler handler && !pointerTarget.destroyed)
            {
                Safely(() => handler.OnPointerUp(Pointer()));
            }
            pointerTarget = null;
        }

        /// GetKeyDown(key) is true during the next frame.
        public static void Press(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        /// OnApplicationFocus (with the bool, or without parameters) to every behaviour on active scene objects.
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour mb in Find<MonoBehaviour>())
            {
                MethodInfo m = FindMessage(mb.GetType(), "OnApplicationFocus", typeof(bool));
                if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    if (m != null)
                    {
                        Call(mb, m, focus);
                    }
                    else if ((m = FindMessage(mb.GetType(), "OnApplicationFocus")) != null)
                    {
                        Call(mb, m);
                    }
                }
            }
        }

        /// Destroys every object (OnDisable/OnDestroy) and clears scenes, prefabs, time, input, prefs and Game Center.
        public static void Reset()
        {
            foreach (GameObject go in all.ToArray())
            {
                if (go.destroyed || go.transform.parent is not null)
                {
                    continue;
                }
                if (go.isPrefabRoot)
                {
                    Forget(go);
                }
                else
                {
                    DestroyNow(go);
                }
            }
            all.Clear();
            scenes.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            pendingLoad = -1;
            building = false;
            pointerTarget = null;
            ActiveScene = null;
            ActiveSceneIndex = -1;
            Time.Reset();
            Input.Reset();
            PhysicsWorld.Reset();
            PlayerPrefs.Open(null);
            Social.Reset();
            Exceptions.Clear();
        }

        // Scenes

        internal static void QueueLoad(string name)
        {
            QueueLoad(scenes.FindIndex(s => s.name == name), name);
        }

        internal static void QueueLoad(int index, string name = null)
        {
            if (index < 0 || index >= scenes.Count)
            {
                // An unknown scene throws here, whereas Unity's SceneManager.LoadScene logs an
                // error and keeps the current scene.
                throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' is not in the build");
            }
            pendingLoad = index;
        }

        /// Destroys the scene objects not kept by DontDestroyOnLoad, builds the scene, then wakes it.
        static void LoadNow(int index)
        {
            QueueLoad(index); // checks the index
            pendingLoad = -1;
            foreach (GameObject go in all.ToArray())
            {
                if (IsScene(go) && go.transform.parent is null && !go.dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            ActiveSceneIndex = index;
            ActiveScene = scenes[index].name;
            building = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in all.ToArray())
            {
                SyncSelf(go);
            }
        }

        // Lifecycle

        /// Brings the object and its children up to date (Awake, OnEnable, OnDisable).
        internal static void SyncTree(GameObject go)
        {
            if (!building && IsScene(go))
            {
                SyncSelf(go);
                foreach (Transform child in go.transform)
                {
                    SyncTree(child.gameObject);
                }
            }
        }

        static void SyncSelf(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Sync(b);
                }
            }
        }

        /// Awake on first activation; OnEnable/OnDisable as active-and-enabled changes.
        internal static void Sync(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (building || b.destroyed || b.dying || !IsScene(go))
            {
                return;
            }
            var mb = b as MonoBehaviour;
            if (!b.awoken && go.activeInHierarchy)
            {
                b.awoken = true;
                Send(mb, "Awake");
                if (b.destroyed || b.dying)
                {
                    return;
                }
            }
            bool on = b.awoken && b.enabled && go.activeInHierarchy;
            if (on && !b.isOn)
            {
                b.isOn = true;
                if (mb != null && !mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    pendingStarts.Add(mb);
                }
                Send(mb, "OnEnable");
            }
            else if (!on && b.isOn)
            {
                b.isOn = false;
                Send(mb, "OnDisable");
            }
            if (mb != null && !go.activeInHierarchy)
            {
                StopCoroutines(mb, null);
            }
        }

        /// Start, once, for each behaviour that is active and enabled now; the others stay pending.
        static void RunStarts()
        {
            // Unity calls Start before a behaviour's first Update with no pass limit. Here one
            // call runs at most 100 passes, so Starts that keep queueing new behaviours beyond
            // that wait for a later RunStarts.
            for (int pass = 0; pass < 100 && pendingStarts.Count > 0; pass++)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                var waiting = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.destroyed || mb.started)
                    {
                        mb.startQueued = false;
                    }
                    else if (!mb.isOn)
                    {
                        waiting.Add(mb);
                    }
                    else
                    {
                        mb.started = true;
                        mb.startQueued = false;
                        Send(mb, "Start");
                    }
                }
                bool more = pendingStarts.Count > 0;
                pendingStarts.InsertRange(0, waiting);
                if (!more)
                {
                    break;
                }
            }
        }

        /// A message to every started, active and enabled behaviour.
        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Find<MonoBehaviour>())
            {
                if (mb.started && mb.isOn && !mb.destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        /// Components of type T on active scene objects, in creation order (a snapshot).
        internal static List<T> Find<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in all)
            {
                if (go.activeInHierarchy && IsScene(go))
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj is not null && !obj.destroyed && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        /// OnDisable (if it was on) then OnDestroy, for every behaviour in the hierarchy; then gone.
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed || obj.dying)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy a Transform; destroy its GameObject instead");
                return;
            }
            var objects = new List<GameObject>();
            var parts = new List<Component>();
            if (obj is GameObject go)
            {
                Collect(go, objects);
                objects.ForEach(g => parts.AddRange(g.components));
            }
            else if (obj is Component c)
            {
                parts.Add(c);
            }
            obj.dying = true;
            objects.ForEach(g => g.dying = true);
            parts.ForEach(p => p.dying = true);
            foreach (Component part in parts)
            {
                if (part is Behaviour b && b.isOn)
                {
                    b.isOn = false;
                    Send(b as MonoBehaviour, "OnDisable");
                }
            }
            foreach (Component part in parts)
            {
                if (part is MonoBehaviour mb && mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            parts.ForEach(p => p.destroyed = true);
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                all.Remove(g);
            }
            obj.destroyed = true;
            if (obj is GameObject root)
            {
                root.transform.AttachTo(null);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            foreach (Coroutine co in coroutines)
            {
                co.done |= co.owner.destroyed;
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, into);
            }
        }

        /// Drops a prefab without messages.
        static void Forget(GameObject go)
        {
            var objects = new List<GameObject>();
            Collect(go, objects);
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
        }

        // Coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine is null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (owner.destroyed || !IsScene(owner.gameObject) || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (routine is null || co.routine == routine))
                {
                    co.done = true;
                }
            }
        }

        /// Runs one step; the yielded value says when the next one is due.
        static void Step(Coroutine co)
        {
            co.frame = Time.frameCount;
            co.wait = 0;
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                co.done = true;
                Report(e);
                return;
            }
            if (!more || co.done)
            {
                co.done = true;
                return;
            }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, including a
            // Coroutine or WaitForEndOfFrame, resumes on the next frame, whereas Unity waits for
            // the nested coroutine to finish or for the end of the frame.
            if (co.routine.Current is WaitForSeconds w)
            {
                co.wait = w.seconds;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    continue;
                }
                if (co.frame == Time.frameCount)
                {
                    continue;
                }
                if (co.wait > 0)
                {
                    co.wait -= Time.deltaTime;
                    if (co.wait > 1e-6)
                    {
                        continue;
                    }
                }
                Step(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double left;
            internal int frame;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, left = time, frame = Time.frameCount });
        }

        /// Counts scaled time from the frame after the Invoke call; a destroyed owner drops it.
        static void RunInvokes()
        {
            foreach (Invocation call in invokes.ToArray())
            {
                if (call.frame == Time.frameCount || (!call.owner.destroyed && (call.left -= Time.deltaTime) > 1e-6))
                {
                    continue;
                }
                invokes.Remove(call);
                MethodInfo m = call.owner.destroyed ? null : FindMessage(call.owner.GetType(), call.method);
                if (m != null)
                {
                    Call(call.owner, m);
                }
                else if (!call.owner.destroyed)
                {
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
                }
            }
        }

        // Messages

        static readonly Dictionary<(Type, string, Type), MethodInfo> messages = new Dictionary<(Type, string, Type), MethodInfo>();

        /// The method of that name at any access level, base classes included, taking no
        /// parameters or (with a parameter type) one parameter that accepts it.
        internal static MethodInfo FindMessage(Type type, string name, Type parameter = null)
        {
            var key = (type, name, parameter);
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        bool fits = parameter == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(parameter);
                        if (m.Name == name && fits && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                messages[key] = found;
            }
            return found;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = mb == null ? null : FindMessage(mb.GetType(), message);
            if (m != null)
            {
                Call(mb, m);
            }
        }

        internal static void Call(object target, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// Prints the exception to stderr and keeps it in Exceptions; the frame goes on.
        internal static void Report(Exception e)
        {
            Console.Error.WriteLine("Exception: " + e);
            Exceptions.Add(e);
        }

        // Pointer

        /// The last created active, enabled handler whose rect holds the point.
        static MonoBehaviour PointerTarget(Vector2 point)
        {
            List<MonoBehaviour> candidates = Find<MonoBehaviour>();
            for (int i = candidates.Count - 1; i >= 0; i--)
            {
                MonoBehaviour mb = candidates[i];
                bool handler = mb is IPointerDownHandler || mb is IDragHandler || mb is IPointerUpHandler;
                // Unity's event system raycasts against graphics, lets any raycast target on top
                // block the press, and passes the event up to a parent's handler. Here only a
                // handler's own rect counts, nothing blocks, and nothing moves up to a parent.
                if (handler && mb.isOn && mb.transform is RectTransform rect && rect.Holds(point))
                {
                    return mb;
                }
            }
            return null;
        }

        static PointerEventData Pointer()
        {
            return new PointerEventData { position = Input.mousePosition };
        }
    }
}

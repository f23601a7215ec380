// Stand-in for the Unity player's frame loop (UnityEngine), not the real engine. The host (the
// example or a test) registers scenes and prefabs, loads a scene and steps frames of 1/60 s of
// virtual time. A frame sends Start, Update, due Invokes and coroutines, raises Frame (tweens and
// service stand-ins), moves rigidbodies, sends 2D trigger and visibility messages, then ends the
// frame (WaitForEndOfFrame, Destroy, scene loads). Task continuations run on the loop's thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every Step advances virtual time by exactly this, however long the host takes, unlike
        /// Unity, whose frame time follows real time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        // Raised once a frame after Update, Invokes and coroutines.
        public static event Action Frame;

        // Runs an action once, at the next Frame event (service stand-ins answer a frame later).
        internal static void NextFrame(Action action)
        {
            Action handler = null;
            handler = () =>
            {
                Frame -= handler;
                action();
            };
            Frame += handler;
        }

        // Errors logged by scripts (Debug.LogError) or thrown from a message, in order.
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Collider2D> colliders = new List<Collider2D>();
        private static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly List<Renderer> renderers = new List<Renderer>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        private static HashSet<long> contacts = new HashSet<long>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        private static readonly LoopScheduler scheduler = new LoopScheduler();
        private static List<MonoBehaviour> pending;
        private static string sceneToLoad;
        internal static string activeScene = string.Empty;

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeat;
        }

        public static void RegisterScene(string sceneName, Action build)
        {
            if (!scenes.ContainsKey(sceneName)) sceneOrder.Add(sceneName);
            scenes[sceneName] = build;
        }

        public static void RegisterPrefab(string prefabName, Func<GameObject> build)
        {
            var prefab = new GameObject(prefabName, false);
            prefab.builder = build;
            prefabs[prefabName] = prefab;
        }

        internal static GameObject Prefab(string prefabName)
        {
            prefabs.TryGetValue(prefabName, out GameObject prefab);
            return prefab;
        }

        internal static int SceneIndex(string sceneName) => sceneOrder.IndexOf(sceneName);
        internal static string SceneName(int index) => sceneOrder[index];

        internal static void RequestScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene not registered: " + sceneName);
            sceneToLoad = sceneName;
        }

        // Destroys every object, kept ones included, and clears what is pending: a fresh start.
        public static void Reset()
        {
            Do(() =>
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
                }
                destroys.Clear();
                coroutines.Clear();
                invokes.Clear();
                contacts.Clear();
                sceneToLoad = null;
                activeScene = string.Empty;
            });
            Errors.Clear();
            Time.timeScale = 1f;
        }

        // Runs one frame.
        public static void Step() => Do(StepBody);

        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
            for (int i = 0; i < frames; i++) Step();
        }

        // Runs host code (input, a button press) on the loop, then the continuations it queued.
        public static void Do(Action action)
        {
            if (TaskScheduler.Current == scheduler)
            {
                action();
                return;
            }
            var task = new Task(action);
            task.RunSynchronously(scheduler);
            scheduler.Drain();
            EndOfFrame(false);
            if (task.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        /// <summary>
        /// Only Start and Update are sent each frame; no FixedUpdate or LateUpdate is called,
        /// unlike Unity. Unity also runs physics and trigger messages before Update, while here
        /// bodies move and triggers fire after Update, Invokes, coroutines and Frame, so scripts
        /// see this frame's movement only in the next Update.
        /// </summary>
        private static void StepBody()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.enabledSent && !mb.started)
                {
                    mb.started = true;
                    if (Call(mb, "Start", null) is IEnumerator routine) StartCoroutine(mb, routine);
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.enabledSent && mb.started) Call(mb, "Update", null);
            }
            RunInvokes();
            RunCoroutines(false);
            if (Frame != null)
            {
                foreach (Action handler in Frame.GetInvocationList())
                {
                    Guard(handler);
                }
            }
            scheduler.Drain();
            MoveBodies();
            SendTriggers();
            SendVisibility();
            RunCoroutines(true);
            EndOfFrame(true);
        }

        private static void EndOfFrame(bool frameEnded)
        {
            if (frameEnded) Input.EndFrame();
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].Value <= Time.time)
                {
                    Object obj = destroys[i].Key;
                    destroys.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            if (frameEnded && sceneToLoad != null)
            {
                string next = sceneToLoad;
                sceneToLoad = null;
                LoadSceneNow(next);
            }
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            renderers.RemoveAll(r => r.destroyed);
            objects.RemoveAll(o => o.destroyed);
            scheduler.Drain();
        }

        private static void LoadSceneNow(string sceneName)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            destroys.RemoveAll(d => d.Key.destroyed);
            activeScene = sceneName;
            Build(() =>
            {
                scenes[sceneName]();
                return null;
            });
        }

        // Builds a scene or prefab: Awake and OnEnable wait until its fields are linked.
        internal static GameObject Build(Func<GameObject> builder)
        {
            List<MonoBehaviour> outer = pending;
            pending = new List<MonoBehaviour>();
            GameObject go;
            List<MonoBehaviour> mine;
            try
            {
                go = builder();
            }
            finally
            {
                mine = pending;
                pending = outer;
            }
            // Unlike Unity, where AddComponent or Instantiate on an active object sends Awake and
            // OnEnable before returning, scripts added during a build get them only here, after
            // the whole builder has run.
            foreach (MonoBehaviour mb in mine) mb.pendingAwake = false;
            foreach (MonoBehaviour mb in mine) RefreshOne(mb);
            return go;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D body) bodies.Add(body);
            if (c is Renderer r) renderers.Add(r);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (pending != null)
                {
                    mb.pendingAwake = true;
                    pending.Add(mb);
                }
                else
                {
                    RefreshOne(mb);
                }
            }
        }

        // Sends Awake, OnEnable and OnDisable as the object's active and enabled state changed.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    RefreshOne(mb);
                    if (!go.activeInHierarchy) StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        private static void RefreshOne(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.pendingAwake) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            bool now = !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
            if (now && !mb.enabledSent)
            {
                mb.enabledSent = true;
                Call(mb, "OnEnable", null);
            }
            else if (!now && mb.enabledSent)
            {
                mb.enabledSent = false;
                Call(mb, "OnDisable", null);
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledSent)
                    {
                        mb.enabledSent = false;
                        Call(mb, "OnDisable", null);
                    }
                    if (mb.awoken) Call(mb, "OnDestroy", null);
                    StopCoroutines(mb);
                    invokes.RemoveAll(i => i.owner == mb);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // Sends a message by name to a script, private methods included, as Unity does.
        internal static void Send(MonoBehaviour mb, string method, object arg)
        {
            Invoke(mb, method, arg, out _);
        }

        private static object Call(MonoBehaviour mb, string method, object arg)
        {
            Invoke(mb, method, arg, out object result);
            return result;
        }

        private static bool Invoke(MonoBehaviour mb, string method, object arg, out object result)
        {
            result = null;
            MethodInfo m = Find(mb.GetType(), method, arg != null);
            if (m == null) return false;
            try
            {
                result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1) list.Add(m);
                    }
                }
                found = list.ToArray();
                methodCache[(type, name)] = found;
            }
            MethodInfo fallback = null;
            foreach (MethodInfo m in found)
            {
                if ((m.GetParameters().Length == 1) == withArg) return m;
                fallback = fallback ?? m;
            }
            return fallback;
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner) co.done = true;
            }
        }

        private static void Advance(Coroutine co)
        {
            co.resumeTime = -1f;
            co.endOfFrame = false;
            co.waitingFor = null;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                LogException(e);
                return;
            }
            object wait = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            // Any other yielded value, null included, resumes on the next frame, so an
            // AsyncOperation or WaitForFixedUpdate waits just one frame here, whereas Unity waits
            // for the load or the physics step.
            if (wait is WaitForSeconds ws) co.resumeTime = Time.time + ws.seconds;
            else if (wait is WaitForEndOfFrame) co.endOfFrame = true;
            else if (wait is Coroutine other) co.waitingFor = other;
            else if (wait is IEnumerator nested) co.waitingFor = StartCoroutine(co.owner, nested);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) continue;
                bool ready;
                if (endOfFrame) ready = co.endOfFrame;
                else if (co.endOfFrame) ready = false;
                else if (co.waitingFor != null) ready = co.waitingFor.done;
                else if (co.resumeTime >= 0f) ready = Time.time >= co.resumeTime;
                else ready = Time.frameCount >= co.resumeFrame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (!invokes.Contains(entry) || entry.time > Time.time || entry.owner.destroyed) continue;
                if (entry.repeat > 0f) entry.time += entry.repeat;
                else invokes.Remove(entry);
                Call(entry.owner, entry.method, null);
            }
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        /// <summary>
        /// Bodies move once per frame by velocity times the scaled frame time, with no collision
        /// response; Unity steps 2D physics on its fixed timestep instead.
        /// </summary>
        private static void MoveBodies()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            foreach (Rigidbody2D body in bodies)
            {
                if (!body.destroyed && body.gameObject.activeInHierarchy && body.velocity != Vector2.zero)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }
        }

        private static void SendTriggers()
        {
            var byLayer = new Dictionary<int, List<Collider2D>>();
            foreach (Collider2D c in colliders)
            {
                if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (!byLayer.TryGetValue(c.gameObject.layer, out List<Collider2D> list)) byLayer[c.gameObject.layer] = list = new List<Collider2D>();
                list.Add(c);
            }
            var now = new HashSet<long>();
            var touching = new List<KeyValuePair<Collider2D, Collider2D>>();
            var layers = new List<int>(byLayer.Keys);
            for (int i = 0; i < layers.Count; i++)
            {
                for (int j = i; j < layers.Count; j++)
                {
                    if (Physics2D.GetIgnoreLayerCollision(layers[i], layers[j])) continue;
                    List<Collider2D> a = byLayer[layers[i]], b = byLayer[layers[j]];
                    for (int x = 0; x < a.Count; x++)
                    {
                        for (int y = i == j ? x + 1 : 0; y < b.Count; y++)
                        {
                            Collider2D ca = a[x], cb = b[y];
                            if (ca.gameObject == cb.gameObject || !ca.Overlaps(cb)) continue;
                            if (ca.attachedRigidbody == null && cb.attachedRigidbody == null) continue;
                            long key = ca.id < cb.id ? ((long)ca.id << 32) | (uint)cb.id : ((long)cb.id << 32) | (uint)ca.id;
                            now.Add(key);
                            touching.Add(new KeyValuePair<Collider2D, Collider2D>(ca, cb));
                        }
                    }
                }
            }
            foreach (KeyValuePair<Collider2D, Collider2D> pair in touching)
            {
                Collider2D ca = pair.Key, cb = pair.Value;
                long key = ca.id < cb.id ? ((long)ca.id << 32) | (uint)cb.id : ((long)cb.id << 32) | (uint)ca.id;
                string message = contacts.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                if (ca.gameObject.activeInHierarchy) ca.gameObject.SendMessage(message, cb, SendMessageOptions.DontRequireReceiver);
                if (cb.gameObject.activeInHierarchy) cb.gameObject.SendMessage(message, ca, SendMessageOptions.DontRequireReceiver);
            }
            // A pair that stops touching just drops out of contacts, so no OnTriggerExit2D is ever
            // sent, unlike Unity.
            contacts = now;
        }

        /// <summary>
        /// Visibility is judged against the main camera's view box alone, whereas Unity counts a
        /// renderer visible while any camera sees it.
        /// </summary>
        private static void SendVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Bounds view = cam.ViewBounds;
            foreach (Renderer r in renderers.ToArray())
            {
                if (r.destroyed) continue;
                if (!r.gameObject.activeInHierarchy)
                {
                    r.visible = false;
                    continue;
                }
                bool visible = r.enabled && r.bounds.Intersects(view);
                if (visible == r.visible) continue;
                r.visible = visible;
                r.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Task continuations (ContinueWith) queued while the loop runs are run here, on its thread.
        private sealed class LoopScheduler : TaskScheduler
        {
            private readonly Queue<Task> queue = new Queue<Task>();

            protected override void QueueTask(Task task)
            {
                lock (queue) queue.Enqueue(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return !taskWasPreviouslyQueued && TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (queue) return queue.ToArray();
            }

            public void Drain()
            {
                while (true)
                {
                    Task next;
                    lock (queue)
                    {
                        if (queue.Count == 0) return;
                        next = queue.Dequeue();
                    }
                    TryExecuteTask(next);
                    if (next.IsFaulted) LogException(next.Exception.InnerException);
                }
            }
        }
    }
}

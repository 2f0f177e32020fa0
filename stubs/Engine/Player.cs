// Stand-in of the Unity player loop (messages, activation, Instantiate, Destroy, Invoke, coroutines, 2D contacts, scene loads) for running the game's scripts headless; not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class Msg
    {
        internal MethodInfo method;
        internal bool arg;
    }

    internal sealed class Messages
    {
        private const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal Msg Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, TriggerEnter, CollisionEnter, Pause, Focus;

        internal static Messages For(Type type)
        {
            if (!cache.TryGetValue(type, out Messages m))
            {
                m = new Messages
                {
                    Awake = Get(type, "Awake"), OnEnable = Get(type, "OnEnable"), Start = Get(type, "Start"),
                    FixedUpdate = Get(type, "FixedUpdate"), Update = Get(type, "Update"), LateUpdate = Get(type, "LateUpdate"),
                    OnDisable = Get(type, "OnDisable"), OnDestroy = Get(type, "OnDestroy"),
                    TriggerEnter = Get(type, "OnTriggerEnter2D"), CollisionEnter = Get(type, "OnCollisionEnter2D"),
                    Pause = Get(type, "OnApplicationPause"), Focus = Get(type, "OnApplicationFocus"),
                };
                cache[type] = m;
            }
            return m;
        }

        private static Msg Get(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(All))
                {
                    int n = mi.GetParameters().Length;
                    if (mi.Name == name && n <= 1 && !mi.ContainsGenericParameters)
                    {
                        return new Msg { method = mi, arg = n == 1 };
                    }
                }
            }
            return null;
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(All).FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == 0);
                }
                methods[(type, name)] = found;
            }
            return found;
        }
    }

    internal sealed class LoopScheduler : TaskScheduler
    {
        private readonly List<Task> queue = new List<Task>();
        private int thread;

        protected override void QueueTask(Task task)
        {
            lock (queue)
            {
                queue.Add(task);
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return Environment.CurrentManagedThreadId == thread && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (queue)
            {
                return queue.ToArray();
            }
        }

        internal void Clear()
        {
            lock (queue)
            {
                queue.Clear();
            }
        }

        internal void RunQueued()
        {
            Task[] tasks;
            lock (queue)
            {
                tasks = queue.ToArray();
                queue.Clear();
            }
            foreach (Task t in tasks)
            {
                TryExecuteTask(t);
                if (t.IsFaulted)
                {
                    ExceptionDispatchInfo.Capture(t.Exception.InnerException).Throw();
                }
            }
        }

        internal void Run(Action action)
        {
            thread = Environment.CurrentManagedThreadId;
            var task = new Task(action);
            task.RunSynchronously(this);
            if (task.IsFaulted)
            {
                Exception e = task.Exception.InnerException;
                EngineHost.Print("exception: " + e);
                ExceptionDispatchInfo.Capture(e).Throw();
            }
        }
    }

    internal static class Player
    {
        /// <summary>
        /// Every Frame advances the clock by exactly this step and runs FixedUpdate exactly once,
        /// so time is always frame × 0.02 with no wall clock behind it; for example, frame 50 gives
        /// time 1.0. Unity instead ties frame time to real time and can run FixedUpdate zero or
        /// several times in one frame.
        /// </summary>
        internal const float Dt = 0.02f;
        private const double Eps = 1e-5;

        private sealed class Timer
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double due;
            internal long seq;
            internal bool dead;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<Action> later = new List<Action>();
        internal static readonly LoopScheduler scheduler = new LoopScheduler();
        private static readonly List<Timer> invokes = new List<Timer>();
        private static readonly List<Object> doomed = new List<Object>();
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static HashSet<(int, int)> contacts = new HashSet<(int, int)>();
        private static List<GameObject> built;
        private static long invokeSeq;

        internal static int frame;
        internal static double time;
        internal static double paused;
        internal static int scene;
        internal static int pendingScene = -1;
        internal static bool quit;
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysPending = new HashSet<KeyCode>();

        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            routines.Clear();
            scenes.Clear();
            invokes.Clear();
            doomed.Clear();
            contacts.Clear();
            keysUp.Clear();
            keysPending.Clear();
            scheduler.Clear();
            lock (later)
            {
                later.Clear();
            }
            built = null;
            frame = 0;
            time = paused = 0;
            scene = 0;
            pendingScene = -1;
            quit = false;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            built?.Add(go);
        }

        internal static List<GameObject> Roots() => objects.FindAll(g => !g.destroyed && g.transform.parentT == null);

        internal static List<GameObject> Hierarchy(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (GameObject root in Roots())
            {
                Walk(root, includeInactive, list);
            }
            return list;
        }

        internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            var list = new List<GameObject>();
            Walk(go, includeInactive, list);
            return list;
        }

        private static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
        {
            if (includeInactive || go.active)
            {
                list.Add(go);
                foreach (Transform t in go.transform.children)
                {
                    Walk(t.go, includeInactive, list);
                }
            }
        }

        internal static void Send(MonoBehaviour mb, Msg m, object arg = null)
        {
            if (m != null)
            {
                // Because of DoNotWrapExceptions, an exception thrown by a message comes straight
                // out of Send, and nothing in Frame catches it. That ends the rest of the frame
                // here, whereas Unity logs the exception and carries on with the other scripts.
                object r = m.method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.arg ? new[] { arg } : null, null);
                if (r is IEnumerator e)
                {
                    mb.StartCoroutine(e);
                }
            }
        }

        private static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                mb.msgs = Messages.For(c.GetType());
                behaviours.Add(mb);
                for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in Fields(t))
                    {
                        if (f.GetValue(c) == null)
                        {
                            f.SetValue(c, Empty(f.FieldType));
                        }
                    }
                }
            }
            if (c is Collider2D col)
            {
                colliders.Add(col);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(rc.type) == null)
                {
                    AddComponent(go, rc.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (c is MonoBehaviour mb && built == null && go.activeInHierarchy)
            {
                Wake(mb);
            }
            return c;
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.destroyed && !mb.awakened && mb.go.activeInHierarchy)
            {
                mb.awakened = true;
                Send(mb, mb.msgs.Awake);
            }
            if (!mb.destroyed && mb.on && !mb.enableSent && mb.go.activeInHierarchy)
            {
                mb.enableSent = true;
                Send(mb, mb.msgs.OnEnable);
            }
        }

        private static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    Wake(mb);
                }
            }
        }

        internal static void Activate(GameObject go)
        {
            if (built != null)
            {
                return;
            }
            WakeObject(go);
            foreach (Transform t in go.transform.children.ToArray())
            {
                if (t.go.active && go.activeInHierarchy)
                {
                    Activate(t.go);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (built != null)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Send(mb, mb.msgs.OnDisable);
                    }
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                if (t.go.active)
                {
                    Deactivate(t.go);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (built != null || !(b is MonoBehaviour mb) || !mb.awakened || mb.destroyed || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (mb.on && !mb.enableSent)
            {
                mb.enableSent = true;
                Send(mb, mb.msgs.OnEnable);
            }
            else if (!mb.on && mb.enableSent)
            {
                mb.enableSent = false;
                Send(mb, mb.msgs.OnDisable);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach ((Component a, Component b) in pairs)
            {
                CopyFields(a, b, map);
            }
            Transform rt = root.transform, st = src.transform;
            if (parent == null)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
            }
            else if (worldStays)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
                rt.localScale = st.lossyScale;
                rt.SetParent(parent, true);
            }
            else
            {
                rt.Attach(parent);
            }
            if (built == null && root.activeInHierarchy)
            {
                Activate(root);
            }
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.active = src.active;
            Transform s = src.transform, d = go.transform;
            map[src] = go;
            map[s] = d;
            d.localPosition = s.localPosition;
            d.localRotation = s.localRotation;
            d.localScale = s.localScale;
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    Attach(go, n);
                    map[c] = n;
                    pairs.Add((c, n));
                }
            }
            foreach (Transform child in s.children)
            {
                CloneTree(child.go, map, pairs).transform.Attach(d);
            }
            return go;
        }

        private static FieldInfo[] Fields(Type t)
        {
            if (!fieldCache.TryGetValue(t, out FieldInfo[] fields))
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))))
                    .ToArray();
                fieldCache[t] = fields;
            }
            return fields;
        }

        private static object Empty(Type t)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            bool custom = t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t);
            return (list || custom) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in Fields(t))
                {
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
            if (src is Behaviour b)
            {
                ((Behaviour)dst).on = b.on;
            }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e:
                    return e.Copy();
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in list)
                    {
                        copy.Add(CopyValue(x, map));
                    }
                    return copy;
                default:
                    return v;
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!Object.IsNull(obj) && !doomed.Contains(obj))
            {
                doomed.Add(obj);
            }
        }

        private static bool Dying(MonoBehaviour mb)
        {
            if (doomed.Count == 0)
            {
                return false;
            }
            if (doomed.Contains(mb))
            {
                return true;
            }
            for (Transform t = mb.transform; t != null; t = t.parentT)
            {
                if (doomed.Contains(t.go))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void FlushDestroys()
        {
            for (int guard = 0; doomed.Count > 0 && guard < 100; guard++)
            {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                foreach (Object o in list)
                {
                    DestroyNow(o);
                }
            }
            Compact();
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            if (o is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                List<GameObject> all = Subtree(go, true);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awakened && !mb.destroyed)
                        {
                            Send(mb, mb.msgs.OnDestroy);
                        }
                    }
                }
                go.transform.Attach(null);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here. Unity refuses the same call and
                // logs an error.
                if (c is Transform)
                {
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Send(mb, mb.msgs.OnDisable);
                    }
                    if (mb.awakened)
                    {
                        Send(mb, mb.msgs.OnDestroy);
                    }
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
        }

        internal static void LoadScene(int index)
        {
            if (!scenes.TryGetValue(index, out Action build))
            {
                throw new InvalidOperationException("no scene registered under build index " + index);
            }
            foreach (GameObject root in Roots())
            {
                if (!root.keep)
                {
                    DestroyNow(root);
                }
            }
            Compact();
            scene = index;
            List<GameObject> list = built = new List<GameObject>();
            try
            {
                build();
            }
            finally
            {
                built = null;
            }
            foreach (GameObject go in list)
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    WakeObject(go);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay)
        {
            invokes.Add(new Timer { owner = mb, name = name, due = time + delay, seq = ++invokeSeq });
        }

        internal static void CancelInvoke(MonoBehaviour mb)
        {
            invokes.ForEach(t => t.dead |= ReferenceEquals(t.owner, mb));
        }

        private static void RunInvokes()
        {
            foreach (Timer t in invokes.Where(t => !t.dead && t.due <= time + Eps).OrderBy(t => t.due).ThenBy(t => t.seq).ToList())
            {
                if (t.dead || t.owner.destroyed)
                {
                    t.dead = true;
                    continue;
                }
                t.dead = true;
                MethodInfo m = Messages.Find(t.owner.GetType(), t.name);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.name + " couldn't be called.");
                }
                else
                {
                    m.Invoke(t.owner, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
            }
            invokes.RemoveAll(t => t.dead);
        }

        internal static void Step(Coroutine c)
        {
            c.lastFrame = frame;
            if (!c.routine.MoveNext())
            {
                c.done = true;
                c.owner.routines.Remove(c);
                return;
            }
            // Only WaitForSeconds delays the coroutine. Any other yielded value, such as null, a
            // nested IEnumerator, a Coroutine or WaitForEndOfFrame, sets resumeAt to 0, so the
            // coroutine resumes on the next frame. Unity instead waits for the nested routine or
            // for the stated point in the frame.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && !c.owner.destroyed && c.lastFrame != frame && c.resumeAt <= time + Eps)
                {
                    Step(c);
                }
            }
            routines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        private static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.on && mb.go.activeInHierarchy;

        internal static void Frame()
        {
            frame++;
            time = frame * (double)Dt;
            keysUp = keysPending;
            keysPending = new HashSet<KeyCode>();
            Action[] actions;
            lock (later)
            {
                actions = later.ToArray();
                later.Clear();
            }
            foreach (Action a in actions)
            {
                a();
            }
            scheduler.RunQueued();
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.started && mb.awakened && Runs(mb) && !Dying(mb))
                {
                    mb.started = true;
                    Send(mb, mb.msgs.Start);
                }
            }
            Each(all, m => m.FixedUpdate);
            Physics();
            Each(all, m => m.Update);
            RunCoroutines();
            RunInvokes();
            DG.Tweening.DOTween.Update(Dt);
            Each(all, m => m.LateUpdate);
            FlushDestroys();
            if (pendingScene >= 0)
            {
                int s = pendingScene;
                pendingScene = -1;
                LoadScene(s);
                FlushDestroys();
            }
        }

        private static void Each(MonoBehaviour[] all, Func<Messages, Msg> pick)
        {
            foreach (MonoBehaviour mb in all)
            {
                Msg m = pick(mb.msgs);
                if (m != null && mb.started && Runs(mb))
                {
                    Send(mb, m);
                }
            }
        }

        internal static void Broadcast(Func<Messages, Msg> pick, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.awakened && Runs(mb))
                {
                    Send(mb, pick(mb.msgs), arg);
                }
            }
        }

        private static void Physics()
        {
            var live = new List<(Collider2D c, float x0, float y0, float x1, float y1)>();
            foreach (Collider2D c in colliders)
            {
                if (!c.destroyed && c.on && c.go.activeInHierarchy)
                {
                    // Only BoxCollider2D contributes a size. Every other collider type is treated
                    // as a single point at its offset, whereas Unity tests the collider's real
                    // shape, such as a circle's radius.
                    Vector2 size = c is BoxCollider2D b ? b.size : Vector2.zero;
                    float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
                    for (int i = 0; i < 4; i++)
                    {
                        // The four corners (i = 0..3 pick −0.5 or +0.5 on each axis) go through
                        // the transform and are reduced to an axis-aligned box. A box rotated by
                        // 45° therefore tests as a larger square. Unity tests the rotated shape
                        // itself.
                        Vector3 p = c.transform.TransformPoint(new Vector3(c.offset.x + size.x * ((i & 1) - 0.5f), c.offset.y + size.y * ((i >> 1) - 0.5f), 0));
                        x0 = Math.Min(x0, p.x);
                        y0 = Math.Min(y0, p.y);
                        x1 = Math.Max(x1, p.x);
                        y1 = Math.Max(y1, p.y);
                    }
                    live.Add((c, x0, y0, x1, y1));
                }
            }
            live.Sort((a, b) => a.x0.CompareTo(b.x0));
            var now = new HashSet<(int, int)>();
            var fresh = new List<(Collider2D a, Collider2D b, Vector2 p)>();
            for (int i = 0; i < live.Count; i++)
            {
                var A = live[i];
                for (int j = i + 1; j < live.Count && live[j].x0 < A.x1; j++)
                {
                    var B = live[j];
                    if (ReferenceEquals(A.c.go, B.c.go) || B.x1 <= A.x0 || B.y0 >= A.y1 || A.y0 >= B.y1)
                    {
                        continue;
                    }
                    var (a, b) = A.c.id < B.c.id ? (A.c, B.c) : (B.c, A.c);
                    if (now.Add((a.id, b.id)) && !contacts.Contains((a.id, b.id)))
                    {
                        // The reported contact point is the centre of the overlap rectangle. For
                        // boxes spanning x 0..2 and 1..3, its x is (1 + 2) / 2 = 1.5. Unity
                        // computes real contact points from the shapes.
                        var p = new Vector2((Math.Max(A.x0, B.x0) + Math.Min(A.x1, B.x1)) / 2, (Math.Max(A.y0, B.y0) + Math.Min(A.y1, B.y1)) / 2);
                        fresh.Add((a, b, p));
                    }
                }
            }
            // A pair raises a message only in the frame it first overlaps. Nothing is sent while
            // the pair stays in contact or when it separates, unlike Unity, which also sends the
            // Stay and Exit messages for triggers and collisions.
            contacts = now;
            foreach (var (a, b, p) in fresh.OrderBy(f => f.a.id).ThenBy(f => f.b.id))
            {
                // Messages go out for any two live colliders on different GameObjects whose boxes
                // overlap. There is no Rigidbody2D check and no layer check, whereas Unity needs a
                // Rigidbody2D on at least one side and honours the layer collision matrix.
                if (a.isTrigger || b.isTrigger)
                {
                    Notify(a.go, m => m.TriggerEnter, b);
                    Notify(b.go, m => m.TriggerEnter, a);
                }
                else
                {
                    Notify(a.go, m => m.CollisionEnter, new Collision2D(b, p));
                    Notify(b.go, m => m.CollisionEnter, new Collision2D(a, p));
                }
            }
        }

        private static void Notify(GameObject go, Func<Messages, Msg> pick, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awakened && !mb.destroyed)
                {
                    Send(mb, pick(mb.msgs), arg);
                }
            }
        }
    }
}

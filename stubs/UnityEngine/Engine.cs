// Stand-in for the Unity engine's player loop, driven by the host (the example): scenes built in
// code, Awake/Start/Update/FixedUpdate, coroutines, InvokeRepeating, 2D trigger messages, delayed
// destroys and scene loads, on a simulated clock of 60 frames a second. Unity has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float FrameTime = 1f / 60f;
        const double Epsilon = 1e-6;

        static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<GameObject> prefabs = new List<GameObject>();
        static readonly List<Component> waking = new List<Component>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Repeat> repeats = new List<Repeat>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<long> contacts = new HashSet<long>();
        static string pendingScene, lastLine;
        static bool building;
        static int frame;
        static double fixedClock;

        /// <summary>Where the engine prints what happens: scene loads, sounds, logs and URLs.</summary>
        public static TextWriter Output = Console.Out;
        public static bool QuitRequested { get; internal set; }
        public static int SceneLoads { get; private set; }

        /// <summary>A fresh world: every object, scene, timer and pressed key of the last one is gone.</summary>
        public static void Reset(TextWriter output)
        {
            foreach (var g in scene.Concat(prefabs).ToArray()) DestroyNow(g);
            scene.Clear();
            prefabs.Clear();
            waking.Clear();
            scenes.Clear();
            routines.Clear();
            repeats.Clear();
            destroys.Clear();
            contacts.Clear();
            Input.down.Clear();
            pendingScene = lastLine = null;
            building = QuitRequested = false;
            frame = 0;
            fixedClock = Time.now = 0;
            Time.timeScale = 1;
            Time.realtimeSinceStartup = 0;
            Output = output;
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>An object kept out of the scene: no messages, not found, no physics; Instantiate copies it.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name, true);
            prefabs.Add(g);
            return g;
        }

        /// <summary>The key is down for the next frame only.</summary>
        public static void PressKey(KeyCode key) { Input.down.Add(key); }

        internal static void Print(string line)
        {
            // A log that repeats the line just printed is collapsed.
            if (line == lastLine && line.StartsWith("log: ")) return;
            lastLine = line;
            Output.WriteLine(line);
        }

        internal static void RequestLoad(string name) { pendingScene = name; }

        internal static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].Key : null;
        }

        /// <summary>Destroys all but the DontDestroyOnLoad objects, builds the scene and wakes it.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Print("log: Scene '" + name + "' couldn't be loaded");
                return;
            }
            foreach (var g in scene.ToArray())
                if (ReferenceEquals(g.transform.parent, null) && !g.keepOnLoad) DestroyNow(g);
            SceneLoads++;
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Print("scene: " + name);
            building = true;
            scenes[index].Value();
            building = false;
            var list = waking.ToArray();
            waking.Clear();
            foreach (var c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        public static void Frame()
        {
            frame++;
            double delta = FrameTime * Time.timeScale;
            Time.realtimeSinceStartup += FrameTime;

            foreach (var b in Behaviours())
                if (!b.started && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }

            fixedClock += delta;
            while (fixedClock + Epsilon >= Time.fixedDeltaTime)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Behaviours())
                    if (b.started) Send(b, "FixedUpdate");
                Physics();
            }

            Time.deltaTime = (float)delta;
            Time.now += delta;
            foreach (var b in Behaviours())
                if (b.started && b.enabled) Send(b, "Update");

            foreach (var r in repeats.ToArray())
                while (!r.owner.destroyed && r.owner.gameObject.activeInHierarchy && Time.now + Epsilon >= r.next)
                {
                    r.next += r.rate;
                    Invoke(r.owner, r.method, null);
                }
            repeats.RemoveAll(r => r.owner.destroyed);

            foreach (var r in routines.ToArray())
            {
                if (r.done) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.done = true;
                else if (Ready(r)) Step(r);
            }
            routines.RemoveAll(r => r.done);

            var due = destroys.Where(d => Time.now + Epsilon >= d.Value).ToArray();
            destroys.RemoveAll(d => Time.now + Epsilon >= d.Value);
            foreach (var d in due) DestroyNow(d.Key);

            Input.down.Clear();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        internal static IEnumerable<GameObject> Live()
        {
            return scene.Where(g => g.activeInHierarchy);
        }

        static MonoBehaviour[] Behaviours()
        {
            return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
        }

        internal static void Register(GameObject g) { scene.Add(g); }

        internal static void Added(Component c)
        {
            // Unity's serializer leaves inspector arrays empty, not null.
            foreach (var f in Fields(c.GetType()))
                if (f.FieldType.IsArray && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            if (c.owner.isPrefab) return;
            if (building) waking.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void AwakeTree(GameObject g)
        {
            if (building || g.isPrefab || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray()) Wake(c);
            foreach (var child in g.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            c.Wake();
        }

        /// <summary>
        /// Unlike Unity's Instantiate, which also copies child objects, this copies only the root
        /// object's components. It also copies every field not marked NonSerialized, private ones
        /// included, where Unity copies only serialized fields.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position) where T : Object
        {
            var source = (original as Component)?.gameObject ?? (GameObject)(Object)original;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag, activeValue = source.activeValue };
            var map = new Dictionary<object, object> { { source, copy }, { source.transform, copy.transform } };
            foreach (var c in source.components)
                if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var c in source.components)
                foreach (var f in Fields(c.GetType()))
                {
                    object value = f.GetValue(c);
                    object mapped;
                    if (value is Array) value = ((Array)value).Clone();
                    else if (value != null && map.TryGetValue(value, out mapped)) value = mapped;
                    f.SetValue(map[c], value);
                }
            if (position.HasValue) copy.transform.position = position.Value;
            if (building) waking.AddRange(copy.components);
            else AwakeTree(copy);
            return (T)(original is Component ? map[original] : copy);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) yield return f;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null) destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            var g = obj as GameObject;
            if (g == null)
            {
                var c = (Component)obj;
                c.destroyed = true;
                c.owner.components.Remove(c);
                return;
            }
            foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
            g.transform.parent = null;
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            scene.Remove(g);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name);
            return methods[key] = m;
        }

        /// <summary>Calls a message method if the behaviour has one; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var m = Method(b.GetType(), message);
            if (m != null && !b.destroyed) Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Print("log: " + e.InnerException); }
        }

        internal static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Print("log: " + e); }
        }

        /// <summary>
        /// Unlike Unity, a pair gets messages without any Rigidbody2D, and OnTriggerExit2D,
        /// OnCollisionStay2D and OnCollisionExit2D are never sent.
        /// </summary>
        static void Physics()
        {
            var colliders = Live().SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<long>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (!Overlap(a, b)) continue;
                    long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
                    now.Add(key);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!contacts.Contains(key))
                    {
                        if (trigger)
                        {
                            Message(a, "OnTriggerEnter2D", b);
                            Message(b, "OnTriggerEnter2D", a);
                        }
                        else
                        {
                            Message(a, "OnCollisionEnter2D", new Collision2D(b));
                            Message(b, "OnCollisionEnter2D", new Collision2D(a));
                        }
                    }
                    else if (trigger)
                    {
                        Message(a, "OnTriggerStay2D", b);
                        Message(b, "OnTriggerStay2D", a);
                    }
                }
            contacts = now;
        }

        /// <summary>
        /// Only the transform's position and localScale count; Unity also takes rotation, the
        /// parents' scale and the collider's offset into account.
        /// </summary>
        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.localScale, sb = b.transform.localScale;
            return Math.Abs(pa.x - pb.x) + 1e-4f < (a.size.x * Math.Abs(sa.x) + b.size.x * Math.Abs(sb.x)) / 2
                && Math.Abs(pa.y - pb.y) + 1e-4f < (a.size.y * Math.Abs(sa.y) + b.size.y * Math.Abs(sb.y)) / 2;
        }

        /// <summary>
        /// Only enabled behaviours get the message here; Unity sends trigger and collision messages
        /// to disabled behaviours too.
        /// </summary>
        static void Message(Component self, string message, object arg)
        {
            if (!self.gameObject.activeInHierarchy) return;
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (b.enabled) Send(b, message, arg);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
            return new Coroutine { routine = r };
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var r in routines)
                if (r.owner == owner && r.name == name) r.done = true;
        }

        static bool Ready(Routine r)
        {
            if (r.frame == frame) return false;
            var seconds = r.wait as WaitForSeconds;
            if (seconds != null) return Time.now + Epsilon >= r.until;
            var nested = r.wait as Coroutine;
            return nested == null || nested.routine.done;
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Print("log: " + e);
                more = false;
            }
            // A coroutine that stopped itself ends here, whatever it yielded.
            if (!more || r.done)
            {
                r.done = true;
                return;
            }
            r.wait = r.body.Current;
            var seconds = r.wait as WaitForSeconds;
            if (seconds != null) r.until = Time.now + seconds.seconds;
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string name, float time, float rate)
        {
            repeats.Add(new Repeat { owner = owner, method = Method(owner.GetType(), name), next = Time.now + time, rate = rate });
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public object wait;
            public double until;
            public int frame;
            public bool done;
        }

        class Repeat
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double next;
            public float rate;
        }
    }
}

// Stand-in for the engine's player loop: scene loading, the frame and fixed-step loop, the
// lifecycle messages, coroutines, invokes, trigger overlaps and animation events. The host program
// (example/) and the tests drive it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        private static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool building;
        private static string pendingScene;
        private static float fixedTimeLeft;

        /// <summary>Where Debug.Log, sounds and the services' stand-ins print.</summary>
        public static TextWriter Output { get; set; } = Console.Out;
        public static bool QuitRequested { get; internal set; }
        /// <summary>The last frame ended by loading a scene, whose Start has not run yet.</summary>
        public static bool SceneLoaded { get; private set; }
        internal static int FrameCount { get; private set; }

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float next;
            public float rate;
        }

        /// <summary>The objects of the loaded scene and those kept from earlier ones, in creation order.</summary>
        public static IEnumerable<GameObject> Scene() { return Objects.ToArray(); }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            scenes[name] = (buildIndex, build);
        }

        /// <summary>Clears every object, the clock, input and the prefs in memory.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            Objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            nextFrame.Clear();
            touching.Clear();
            pendingScene = null;
            QuitRequested = false;
            FrameCount = 0;
            fixedTimeLeft = 0f;
            Time.Reset();
            Input.Reset();
            RenderSettings.fog = false;
            RenderSettings.fogStartDistance = 0f;
            Social.Reset();
            PlayerPrefs.Load(null);
        }

        /// <summary>Builds the named scene now, as the first scene of a run.</summary>
        public static void LoadFirstScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        /// <summary>Takes a scene object out of the scene so that it serves only as a template for copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform t in AllIn(go)) Objects.Remove(t.gameObject);
            return go;
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void RunNextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as " + name);
            pendingScene = name;
        }

        private static IEnumerable<Transform> AllIn(GameObject root)
        {
            yield return root.transform;
            foreach (Transform child in root.transform.children.ToArray())
                foreach (Transform t in AllIn(child.gameObject)) yield return t;
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = Method(behaviour.GetType(), name);
            if (method == null) return;
            object result;
            try
            {
                result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            // Any called method that returns an IEnumerator runs as a coroutine here, Awake and
            // Update included, whereas Unity refuses Awake and Update as coroutines.
            if (result is IEnumerator routine) StartCoroutine(behaviour, routine);
        }

        internal static void Send(GameObject go, string name, object value, bool hasValue)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.destroyed) continue;
                MethodInfo method = Method(b.GetType(), name);
                if (method == null) continue;
                int count = method.GetParameters().Length;
                if (count == 0) Call(b, name);
                else if (hasValue || count == 1) Call(b, name, value);
            }
        }

        internal static void Wake(Component component)
        {
            if (building || !(component is MonoBehaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void WakeTree(GameObject go)
        {
            if (building) return;
            foreach (Transform t in AllIn(go))
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!t.gameObject.activeInHierarchy) break;
                    if (!b.awoken) Wake(b);
                    else if (b.enabled) Call(b, "OnEnable");
                }
            }
        }

        internal static void DisableTree(GameObject go)
        {
            foreach (Transform t in AllIn(go))
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    coroutines.RemoveAll(c => c.owner == b);
                    if (b.awoken && b.enabled) Call(b, "OnDisable");
                }
            }
        }

        internal static void ScheduleDestroy(Object target, float at)
        {
            destroys.Add((target, at));
        }

        private static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is Component component)
            {
                // No OnDestroy message is sent here, unlike Unity, which calls OnDestroy on each
                // destroyed behaviour that had woken.
                if (component is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject go = (GameObject)target;
            if (go.activeInHierarchy) DisableTree(go);
            foreach (Transform t in AllIn(go).ToArray())
            {
                foreach (Component c in t.gameObject.components) c.destroyed = true;
                t.gameObject.destroyed = true;
                Objects.Remove(t.gameObject);
            }
            go.transform.parent = null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = FrameCount + 1;
            // Any yielded value other than WaitForSeconds waits just one frame here, a yielded
            // Coroutine included, unlike Unity, where a yielded Coroutine waits until that
            // coroutine ends.
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, next = Time.time + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == owner);
        }

        private static MonoBehaviour[] LiveBehaviours()
        {
            return Objects.Where(go => go.activeInHierarchy)
                          .SelectMany(go => go.components.OfType<MonoBehaviour>())
                          .ToArray();
        }

        private static void CallAll(string name)
        {
            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.awoken && b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, name);
        }

        /// <summary>Runs one frame of FrameTime real seconds.</summary>
        public static void Step()
        {
            FrameCount++;
            SceneLoaded = false;
            Time.BeginFrame(FrameTime);
            Action[] due = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action action in due) action();

            foreach (MonoBehaviour b in LiveBehaviours())
            {
                if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }

            fixedTimeLeft += Time.deltaTime;
            while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics();
                Time.inFixedStep = false;
            }

            CallAll("Update");
            RunCoroutines();
            RunInvokes();
            Animation.AdvanceAll(Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Animation>()).ToArray());
            CallAll("LateUpdate");
            EndFrame();
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (FrameCount < c.resumeFrame || Time.time < c.resumeAt) continue;
                Advance(c);
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.next || !invokes.Contains(i)) continue;
                i.next += i.rate;
                Call(i.owner, i.method);
            }
        }

        private static void EndFrame()
        {
            foreach (var d in destroys.ToArray())
            {
                if (d.at > Time.time) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
            PlayerPrefs.SaveIfChanged();
        }

        private static void LoadPendingScene()
        {
            var scene = scenes[pendingScene];
            pendingScene = null;
            foreach (GameObject go in Objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray())
                DestroyNow(go);
            touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            building = true;
            int firstNew = Objects.Count;
            try { scene.build(); }
            finally { building = false; }
            Application.loadedLevel = scene.index;
            foreach (GameObject go in Objects.Skip(firstNew).ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                    if (!b.awoken && go.activeInHierarchy) Wake(b);
            }
            // Only objects built by a scene load play their playOnAwake sources here, while in
            // Unity an instantiated or newly activated source with playOnAwake also plays.
            foreach (AudioSource source in Objects.Skip(firstNew).Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<AudioSource>()))
                if (source.playOnAwake && source.enabled) source.Play();
            SceneLoaded = true;
        }

        /// <summary>
        /// Box overlaps of active, enabled colliders: trigger pairs get OnTriggerEnter and
        /// OnTriggerExit, solid pairs OnCollisionStay every step.
        /// </summary>
        private static void Physics()
        {
            // No Rigidbody is needed here for contact messages, unlike Unity, which sends them
            // only when at least one of the two objects has a Rigidbody; OnTriggerStay,
            // OnCollisionEnter and OnCollisionExit are never sent here.
            Collider[] live = Objects.Where(go => go.activeInHierarchy)
                                     .SelectMany(go => go.components.OfType<Collider>())
                                     .Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        Send(a.gameObject, "OnTriggerEnter", b, true);
                        Send(b.gameObject, "OnTriggerEnter", a, true);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionStay", new Collision(b), true);
                        Send(b.gameObject, "OnCollisionStay", new Collision(a), true);
                    }
                }
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray())
            {
                if (!pair.Item1.destroyed && pair.Item1.gameObject.activeInHierarchy && pair.Item1.enabled
                    && !pair.Item2.destroyed && pair.Item2.gameObject.activeInHierarchy && pair.Item2.enabled)
                {
                    Send(pair.Item1.gameObject, "OnTriggerExit", pair.Item2, true);
                    Send(pair.Item2.gameObject, "OnTriggerExit", pair.Item1, true);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}

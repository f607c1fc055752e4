// Stand-in for the Unity engine's player loop (stand-in only, not a Unity API): scenes, frames, input and script calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly SortedDictionary<int, (string name, Action build)> scenes = new SortedDictionary<int, (string, Action)>();
        static List<Component> awakeQueue;
        static int? pendingScene;

        internal static string dataFolder = ".";
        internal static Touch? touch;
        internal static KeyCode? releasedKey;

        public static Action<string> Log = Console.WriteLine;
        public static int Exceptions { get; private set; }
        public static int ActiveScene { get; private set; } = -1;
        public static string ActiveSceneName => ActiveScene < 0 ? "" : scenes[ActiveScene].name;
        public static bool PendingLoad => pendingScene.HasValue;

        public static void Register(int index, string name, Action build) => scenes[index] = (name, build);

        /// Forgets every object, the scene, time, input and exceptions, and reads the prefs of dataFolder.
        public static void Reset(string folder)
        {
            foreach (GameObject g in objects) Finish(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear();
            pendingScene = null; ActiveScene = -1; touch = null; releasedKey = null;
            Time.time = 0; Exceptions = 0;
            // Application.platform is fixed to LinuxPlayer in this stub until SetPlatform changes
            // it, unlike Unity, where it reports the platform the player actually runs on.
            Application.platform = RuntimePlatform.LinuxPlayer;
            SceneManager.Forget();
            I2.Loc.LocalizationManager.Forget();
            Directory.CreateDirectory(folder);
            dataFolder = Path.GetFullPath(folder);
            PlayerPrefs.Load();
        }

        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;

        public static void SetTouch(Vector2 position, TouchPhase phase) => touch = new Touch { position = position, phase = phase };

        public static void ReleaseKey(KeyCode key) => releasedKey = key;

        internal static void RequestScene(int index) => pendingScene = index;

        public static void LoadScene(int index)
        {
            pendingScene = null;
            if (!scenes.ContainsKey(index)) { Log("Error: scene " + index + " is not in the build"); return; }
            foreach (GameObject g in objects.Where(g => !g.transform.root.gameObject.kept).ToList()) Finish(g);
            Sweep();
            ActiveScene = index;
            awakeQueue = new List<Component>();
            scenes[index].build();
            List<Component> made = awakeQueue;
            awakeQueue = null;
            foreach (Component c in made) Awake(c);
            Log("scene loaded: " + index + " " + scenes[index].name);
            SceneManager.Loaded();
        }

        public static void Frame()
        {
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live.Where(b => !b.started).ToList())
            {
                if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy || b.started) continue;
                b.started = true;
                Message(b, "Start");
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Message(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.stopped) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.stopped = true; continue; }
                Step(c);
            }
            coroutines.RemoveAll(c => c.stopped);
            var due = invokes.Where(i => i.time <= Time.time).ToList();
            invokes.RemoveAll(i => due.Contains(i));
            foreach (var i in due) if (!i.owner.destroyed) Message(i.owner, i.method);
            foreach (GameObject g in objects.Where(g => g.pendingDestroy).ToList()) Finish(g);
            foreach (GameObject g in objects) foreach (Component c in g.components.Where(c => c.pendingDestroy).ToList()) { c.destroyed = true; g.components.Remove(c); }
            Sweep();
            if (pendingScene.HasValue) LoadScene(pendingScene.Value);
            Time.time += Time.deltaTime;
            releasedKey = null;
            if (touch.HasValue) touch = touch.Value.phase == TouchPhase.Ended || touch.Value.phase == TouchPhase.Canceled ? (Touch?)null : new Touch { position = touch.Value.position, phase = TouchPhase.Stationary };
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// An object by name, or by a path of names from a root object ("Levels/0/2").
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            var live = objects.Where(g => !g.destroyed).ToList();
            GameObject found = live.FirstOrDefault(g => g.transform.parent == null && g.name == parts[0]) ?? live.FirstOrDefault(g => g.name == parts[0]);
            for (int i = 1; i < parts.Length && found != null; i++) found = found.transform.Find(parts[i])?.gameObject;
            return found;
        }

        static List<MonoBehaviour> Behaviours() => objects.Where(g => !g.destroyed).SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().ToList();

        internal static void Created(Component c)
        {
            if (awakeQueue != null) awakeQueue.Add(c);
            else Awake(c);
        }

        /// <summary>
        /// Awake is sent here even when the object is inactive, and no OnEnable follows it; Unity
        /// holds Awake back until the object is active and then sends OnEnable. This stub also
        /// sends no OnDisable or OnDestroy when objects are deactivated or finished.
        /// </summary>
        static void Awake(Component c)
        {
            if (!c.destroyed) Message(c, "Awake");
        }

        internal static void Destroy(Object o)
        {
            if (o is GameObject g) g.pendingDestroy = true;
            else if (o is Component c) c.pendingDestroy = true;
        }

        static void Finish(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform child in g.transform.children.ToList()) Finish(child.gameObject);
        }

        static void Sweep()
        {
            foreach (GameObject g in objects.Where(g => g.destroyed && g.transform.parent != null && !g.transform.parent.gameObject.destroyed)) g.transform.parent.children.Remove(g.transform);
            objects.RemoveAll(g => g.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner))) c.stopped = true;
        }

        /// <summary>
        /// Whatever the routine yields is ignored, so each call advances it by exactly one step and
        /// a Frame calls it once; Unity instead waits on a yielded WaitForSeconds or nested
        /// routine.
        /// </summary>
        static void Step(Coroutine c)
        {
            bool more = false;
            Guard(c.owner, "coroutine", () => more = c.routine.MoveNext());
            if (!more) c.stopped = true;
        }

        /// Calls a script method by name, as the engine calls Start or a SendMessage does; false when there is none.
        internal static bool Call(Component target, string method, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), method, value);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            Guard(target, method, () => m.Invoke(target, args));
            return true;
        }

        static void Message(Component target, string method) => Call(target, method, null);

        static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo plain = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && plain == null) plain = m;
                    if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                }
            }
            return plain;
        }

        static void Guard(Component target, string what, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Exceptions++;
                Log("Exception in " + target.GetType().Name + "." + what + ": " + e.GetType().Name + ": " + e.Message);
            }
        }
    }
}

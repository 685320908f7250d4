// Host side of the engine stand-in (not Unity API): the frame loop, scenes, prefabs and the lifecycle messages;
// also Unity's SceneManager (UnityEngine.SceneManagement), which loads scenes through the builders registered here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> Doomed = new List<Object>();
        internal static int Deferring;
        internal static double Clock;

        static readonly List<MonoBehaviour> s_Starts = new List<MonoBehaviour>();
        static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        static List<Action> s_Posted = new List<Action>();
        static bool s_RemoteArmed = true;

        public static float FrameStep { get; } = 1f / 30f;

        public static bool QuitRequested { get; set; }

        // Raised each frame right after all Update calls, before the end-of-frame destroys.
        public static event Action AfterUpdate;

        // Raised by Reset so that static stand-ins can clear themselves.
        public static event Action Resetting;

        // Runs the action at the start of the next frame.
        public static void Post(Action action) => s_Posted.Add(action);

        public static void RegisterScene(int buildIndex, Action build) => s_Scenes[buildIndex] = build;

        // Every live object of the loaded scenes, active or not, in creation order (the host finds
        // buttons and texts by name through it).
        public static List<GameObject> SceneObjects() => Objects.Where(go => !go.destroyed && !go.InPrefab).ToList();

        // A prefab gets no lifecycle, belongs to no scene and survives scene loads. Build it inside a
        // scene builder, or mark it before adding components.
        public static void MakePrefab(GameObject go)
        {
            go.transform.Root.gameObject.prefab = true;
            if (Deferring == 0)
            {
                SyncTree(go);
            }
        }

        public static void Step()
        {
            Time.deltaTime = Time.smoothDeltaTime = FrameStep;
            Clock += FrameStep;
            Time.frameCount++;
            Input.BeginFrame();

            var posted = s_Posted;
            s_Posted = new List<Action>();
            foreach (var action in posted)
            {
                Run(action);
            }

            var starts = s_Starts.ToArray();
            s_Starts.Clear();
            foreach (var m in starts.Where(m => m.live && !m.started))
            {
                m.started = true;
                if (Send(m, "Start") is System.Collections.IEnumerator routine)
                {
                    m.StartCoroutine(routine);
                }
            }
            if (s_RemoteArmed)
            {
                s_RemoteArmed = false;
                Run(RemoteSettings.RaiseCompleted);
            }

            foreach (var c in Coroutines.ToArray())
            {
                c.Tick();
            }

            foreach (var m in Behaviours().Where(m => m.live && m.started))
            {
                Send(m, "Update");
            }
            Run(() => AfterUpdate?.Invoke());

            DestroyDoomed();
            Input.EndFrame();
        }

        // Steps frames until that much game time has passed, or until the game quits.
        public static void Advance(float seconds)
        {
            double end = Clock + seconds;
            while (Clock < end - 1e-6 && !QuitRequested)
            {
                Step();
            }
        }

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }

        // For tests: every object goes at once and all engine state starts again.
        public static void Reset()
        {
            Kill(Objects.ToList());
            Objects.Clear();
            Coroutines.Clear();
            Doomed.Clear();
            s_Starts.Clear();
            s_Scenes.Clear();
            s_Posted.Clear();
            Deferring = 0;
            Clock = 0;
            Time.deltaTime = Time.smoothDeltaTime = 0f;
            Time.frameCount = 0;
            QuitRequested = false;
            Input.Clear();
            Screen.SetSize(1080, 1920);
            RemoteSettings.Clear();
            s_RemoteArmed = true;
            Resetting?.Invoke();
        }

        internal static void LoadScene(int buildIndex)
        {
            var build = s_Scenes[buildIndex];
            Kill(Objects.Where(go => !go.destroyed && !go.transform.Root.gameObject.keep && !go.InPrefab).ToList());
            Objects.RemoveAll(go => go.destroyed);

            // Awake and OnEnable wait until the whole scene is built.
            Deferring++;
            try
            {
                build();
            }
            finally
            {
                Deferring--;
            }
            if (Deferring == 0)
            {
                foreach (var go in Objects.ToArray())
                {
                    Sync(go);
                }
            }
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var g in go.Tree())
            {
                Sync(g);
            }
        }

        internal static void Sync(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour m)
                {
                    SyncOne(m);
                }
            }
        }

        // Brings one behaviour in line with its object's state: Awake once, OnEnable/OnDisable on change.
        internal static void SyncOne(MonoBehaviour m)
        {
            var go = m.gameObject;
            if (m.destroyed || go.dying)
            {
                return;
            }
            if (!m.awoken && go.activeInHierarchy && !go.InPrefab)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            bool on = !m.destroyed && !go.dying && go.activeInHierarchy && !go.InPrefab && m.enabled;
            if (on && !m.live)
            {
                m.live = true;
                if (!m.started)
                {
                    s_Starts.Add(m);
                }
                Send(m, "OnEnable");
            }
            else if (!on && m.live)
            {
                m.live = false;
                Send(m, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                m.StopAllCoroutines();
            }
        }

        // OnDisable on all, then OnDestroy on all, then they are gone.
        internal static void Kill(List<GameObject> gos)
        {
            gos.ForEach(go => go.dying = true);
            End(gos.SelectMany(go => go.components).ToList());
            gos.ForEach(go => go.destroyed = true);
        }

        static void End(List<Component> components)
        {
            foreach (var m in components.OfType<MonoBehaviour>().Where(m => m.live))
            {
                m.live = false;
                Send(m, "OnDisable");
            }
            foreach (var m in components.OfType<MonoBehaviour>().Where(m => m.awoken))
            {
                Send(m, "OnDestroy");
            }
            foreach (var c in components)
            {
                c.destroyed = true;
                (c as MonoBehaviour)?.StopAllCoroutines();
            }
        }

        static void DestroyDoomed()
        {
            while (Doomed.Count > 0)
            {
                var batch = Doomed.ToArray();
                Doomed.Clear();
                foreach (var o in batch)
                {
                    if (o.destroyed || o is Transform)
                    {
                        continue;
                    }
                    if (o is GameObject go)
                    {
                        Kill(go.Tree());
                        go.transform.parentT?.children.Remove(go.transform);
                    }
                    else if (o is Component c)
                    {
                        End(new List<Component> { c });
                        c.gameObject.components.Remove(c);
                    }
                    else
                    {
                        o.destroyed = true;
                    }
                }
            }
            Objects.RemoveAll(go => go.destroyed);
        }

        static List<MonoBehaviour> Behaviours() => Objects.ToArray().SelectMany(go => go.components).OfType<MonoBehaviour>().ToList();

        static void Broadcast(string message, params object[] args)
        {
            foreach (var m in Behaviours().Where(m => m.live))
            {
                Send(m, message, args);
            }
        }

        // Calls a message method by name (private ones and base classes' too); exceptions are logged.
        internal static object Send(MonoBehaviour target, string message, params object[] args)
        {
            var type = target.GetType();
            if (!s_Messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == args.Length);
                }
                s_Messages[(type, message)] = method;
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public static class Inspector
    {
        // Sets a serialized field by name, as the inspector would; numbers are converted to the field's type.
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    if (value != null && f.FieldType.IsPrimitive && value.GetType() != f.FieldType)
                    {
                        value = Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture);
                    }
                    f.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Synchronous: the current scene's objects go, then the builder registered for the index runs.
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}

// Stand-in for the Unity engine's player loop, driven by the console host and the tests; it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by this fixed step, with game time also scaled by
        /// Time.timeScale, whereas Unity measures the real length of each frame.
        /// </summary>
        public static float FrameStep = 1f / 30f;
        public static int ScreenWidth = 640, ScreenHeight = 960;
        public static bool QuitRequested;
        // The host's GUI click, seen by GUI.Button only during the frame's OnGUI pass.
        internal static Vector2? GuiClick;
        static Vector2? pendingClick;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static bool endOfFrameDone, inBackground;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public int frame;
        }

        // Every live root: the loaded scenes' and those made at run time.
        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        // The root was built inactive; activating it sends Awake and OnEnable depth-first.
        public static void LoadScene(GameObject root) { root.SetActive(true); }

        // In the background only real time passes, as a device runs no frames for the app.
        public static void Frame()
        {
            if (inBackground) { Time.real += FrameStep; return; }
            Time.frames++;
            Time.t += FrameStep * Time.timeScale;
            Time.real += FrameStep;
            Input.BeginFrame();
            endOfFrameDone = false;
            foreach (var mb in Scripts())
                if (!mb.started && Live(mb)) { mb.started = true; Send(mb, "Start"); }
            // No FixedUpdate pass runs here, while Unity calls FixedUpdate on its fixed timestep
            // ahead of Update.
            Pass("Update");
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.frames <= inv.frame || Time.t + 1e-6 < inv.due) continue;
                invokes.Remove(inv);
                Call(inv.owner, inv.method, null);
            }
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.kind != 2 && Time.frames > co.frame && (co.kind != 1 || Time.t + 1e-6 >= co.until) && (co.kind != 3 || co.waitFor.done))
                    Step(co);
            Pass("LateUpdate");
            endOfFrameDone = true;
            // End-of-frame coroutines resume here, before the OnGUI pass, whereas Unity resumes
            // them only after every camera and the GUI have rendered.
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.kind == 2 && co.frame <= Time.frames) Step(co);
            GuiClick = pendingClick;
            GUI.Shown.Clear();
            pendingClick = null;
            // OnGUI is sent once per frame here, while Unity calls it several times a frame, one
            // call per GUI event such as layout and repaint.
            Pass("OnGUI");
            GuiClick = null;
            var doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in doomed)
            {
                if (o.destroyed || o is Transform) continue;
                if (o is GameObject) ((GameObject)o).DestroyNow();
                else if (o is Component) ((Component)o).go.RemoveComponent((Component)o);
                else o.destroyed = true;
            }
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            double end = Time.real + seconds - 1e-6;
            while (Time.real < end) Frame();
        }

        public static void PointerDown(float x, float y) { Input.position = new Vector3(x, y, 0); Input.held = Input.pendingDown = true; }
        public static void PointerMove(float x, float y) { Input.position = new Vector3(x, y, 0); }
        public static void PointerUp(float x, float y) { Input.position = new Vector3(x, y, 0); Input.held = false; Input.pendingUp = true; }
        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }
        public static void ClickGui(float x, float y) { pendingClick = new Vector2(x, y); }

        // OnMouseDown to the first active object of that name, one frame, then OnMouseUp.
        public static bool Tap(string name)
        {
            GameObject g = null;
            foreach (var r in roots.ToArray())
                if ((object)g == null) g = FindActive(r, name);
            if ((object)g == null) return false;
            // The message goes straight to the named object's scripts with no collider or raycast,
            // which Unity requires before it sends OnMouseDown.
            SendAll(g, "OnMouseDown");
            Frame();
            SendAll(g, "OnMouseUp");
            return true;
        }

        static GameObject FindActive(GameObject g, string name)
        {
            if (!g.activeInHierarchy) return null;
            if (g.name == name) return g;
            foreach (var t in g.tr.children.ToArray())
            {
                var f = FindActive(t.go, name);
                if ((object)f != null) return f;
            }
            return null;
        }

        static void SendAll(GameObject g, string message)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, message);
        }

        public static void Background() { Pause(true); }
        public static void Foreground() { Pause(false); }
        static void Pause(bool paused)
        {
            inBackground = paused;
            foreach (var mb in Scripts())
                if (Live(mb)) Send(mb, "OnApplicationPause", paused);
        }

        public static void UnloadAll()
        {
            foreach (var r in roots.ToArray()) r.DestroyNow();
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.Reset();
            Input.Reset();
            GuiClick = pendingClick = null;
            endOfFrameDone = QuitRequested = inBackground = false;
            Random.seed = Environment.TickCount;
        }

        // Scripts of the active objects, children in hierarchy order, components in add order.
        static List<MonoBehaviour> Scripts()
        {
            var l = new List<MonoBehaviour>();
            foreach (var r in roots.ToArray()) if (r.self) Collect(r, l);
            return l;
        }

        static void Collect(GameObject g, List<MonoBehaviour> l)
        {
            foreach (var c in g.comps) if (c is MonoBehaviour) l.Add((MonoBehaviour)c);
            foreach (var t in g.tr.children) if (t.go.self) Collect(t.go, l);
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.en && mb.go.activeInHierarchy; }

        static void Pass(string message)
        {
            foreach (var mb in Scripts())
                if (mb.started && Live(mb)) Send(mb, message);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.en && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A script's method by name at any access level, inherited private ones too; cached per type.
        internal static MethodInfo Method(Type t, string name, int argc)
        {
            var key = (t, name, argc);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (var x in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && x.GetParameters().Length == argc) { m = x; break; }
            return methods[key] = m;
        }

        internal static void Send(MonoBehaviour mb, string message) { Call(mb, Method(mb.GetType(), message, 0), null); }
        static void Send(MonoBehaviour mb, string message, object arg) { Call(mb, Method(mb.GetType(), message, 1), new[] { arg }); }

        // An exception is printed as Unity prints it, and the loop goes on.
        static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
                if (r != null) StartRoutine(mb, r, null);
            }
            catch (Exception x) { LogException(x); }
        }

        // "Type: message" and the script's stack, without the reflection frames.
        internal static void LogException(Exception x)
        {
            var lines = new List<string> { x.GetType().Name + ": " + x.Message };
            foreach (var l in (x.StackTrace ?? "").Split('\n'))
                if (!l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.Host.")) lines.Add(l.TrimEnd());
            Debug.LogError(string.Join("\n", lines));
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            if (routine == null) return null;
            var co = new Coroutine { owner = mb, name = name };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { LogException(x); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.frame = Time.frames;
                co.waitFor = y as Coroutine;
                if (y is WaitForSeconds) { co.kind = 1; co.until = Time.t + ((WaitForSeconds)y).seconds; }
                else if (y is WaitForEndOfFrame) { co.kind = 2; if (endOfFrameDone) co.frame++; }
                else co.kind = co.waitFor != null ? 3 : 0;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void StopRoutines(MonoBehaviour mb, string name)
        {
            foreach (var co in coroutines.ToArray())
                if ((object)co.owner == mb && (name == null || co.name == name)) Finish(co);
        }

        internal static void Invoke(MonoBehaviour mb, string name, float delay)
        {
            MethodInfo m = Method(mb.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { owner = mb, name = name, method = m, due = Time.t + delay, frame = Time.frames });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            invokes.RemoveAll(i => (object)i.owner == mb && (name == null || i.name == name));
        }

        // Deactivated or destroyed: its coroutines and invokes end.
        internal static void StopAll(MonoBehaviour mb) { StopRoutines(mb, null); CancelInvoke(mb, null); }
    }
}

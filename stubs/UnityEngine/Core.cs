// Stand-in for the Unity engine's object model (objects, components, scripts, transforms, time, input); it renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (o as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }

        // At the end of the frame; a GameObject goes with its children, a component leaves its object.
        public static void Destroy(Object obj) { if (!IsNull(obj) && !Host.destroyQueue.Contains(obj)) Host.destroyQueue.Add(obj); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        // The first component of that type on an active object, in hierarchy order.
        public static Object FindObjectOfType(Type type)
        {
            // Only components are searched, so asking for GameObject gives null here, while Unity
            // can return a GameObject.
            var found = new List<Component>();
            foreach (var r in Host.roots.ToArray())
                if (found.Count == 0) r.Collect(type, found, false, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static Object Instantiate(Object original) { return Clone(original); }

        // Copies the whole hierarchy as Unity does: serialized fields copied, references into the
        // original hierarchy pointing to the copies; the copy is a new root, active like the original.
        static Object Clone(Object original)
        {
            var comp = original as Component;
            var g = (object)comp != null ? comp.gameObject : original as GameObject;
            // Any other object becomes a shallow copy of every field, serialized or not, and keeps
            // its name; Unity copies only serialized data, deeply, and names the copy with
            // (Clone).
            if ((object)g == null) { var o = (Object)original.MemberwiseClone(); o.destroyed = false; return o; }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = g.CopyTree(null, map);
            copy.name = g.name + "(Clone)";
            copy.tr.position = g.tr.position;
            copy.tr.rotation = g.tr.rotation;
            copy.tr.localScale = g.tr.localScale;
            foreach (var kv in map)
                if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            copy.SetActive(g.self);
            return (object)comp != null ? map[comp] : copy;
        }

        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Engine components keep all their state; scripts and [Serializable] classes the fields Unity serializes.
        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] r;
            if (fieldCache.TryGetValue(t, out r)) return r;
            var l = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (k.Assembly == engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : Serialized(f)) l.Add(f);
            return fieldCache[t] = l.ToArray();
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            bool marked = false;
            foreach (var a in f.CustomAttributes) marked |= a.AttributeType.Name == "SerializeField";
            return (f.IsPublic || marked) && Storable(f.FieldType);
        }

        static bool Storable(Type t)
        {
            // Jagged arrays and nested lists, such as int[][] or List<List<int>>, count as
            // storable here, though Unity does not serialize them, so clones carry over fields
            // that Unity's copy would not.
            if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == engine || t.IsSerializable;
            return t.IsSerializable && !t.IsGenericType && !t.IsAbstract && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            // A null array, list or serializable class stays null in the copy; Unity's serializer
            // gives such a field an empty collection or a new instance instead.
            if (v == null) return null;
            var o = v as Object;
            if ((object)o != null) { Object r; return map.TryGetValue(o, out r) ? r : o; }
            Type t = v.GetType();
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v;
                var b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CloneValue(a.GetValue(i), map), i);
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) n.Add(CloneValue(e, map));
                return n;
            }
            if (t.IsClass && t != typeof(string) && t.Assembly != engine && Storable(t))
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly Transform tr;
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true;
        public int layer;

        // A new root, active.
        public GameObject(string name)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            Host.roots.Add(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && !destroyed && ((object)tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            self = value;
            ActiveChanged(was);
        }

        internal void ActiveChanged(bool was)
        {
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Activate(); else Deactivate();
        }

        // Awake (once) and OnEnable for each script, depth-first, as the hierarchy becomes active.
        void Activate()
        {
            foreach (var c in comps.ToArray())
            {
                if (!activeInHierarchy) return;
                var mb = c as MonoBehaviour;
                if ((object)mb != null && !mb.destroyed) Host.Wake(mb);
            }
            foreach (var t in tr.children.ToArray())
                if (t.go.activeInHierarchy) t.go.Activate();
        }

        // OnDisable, and the scripts' coroutines and invokes stop.
        void Deactivate()
        {
            foreach (var c in comps.ToArray())
            {
                var mb = c as MonoBehaviour;
                if ((object)mb == null) continue;
                Host.StopAll(mb);
                if (mb.live) { mb.live = false; Host.Send(mb, "OnDisable"); }
            }
            foreach (var t in tr.children.ToArray())
                if (t.go.self) t.go.Deactivate();
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate();
            tr.SetParentRaw(null);
            Host.roots.Remove(this);
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            foreach (var c in comps) { var mb = c as MonoBehaviour; if ((object)mb != null) Host.StopAll(mb); c.destroyed = true; }
            destroyed = true;
            foreach (var t in tr.children) t.go.MarkDestroyed();
        }

        internal void RemoveComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                Host.StopAll(mb);
                if (mb.live) { mb.live = false; Host.Send(mb, "OnDisable"); }
            }
            comps.Remove(c);
            c.destroyed = true;
        }

        // Copy of this subtree, its root inactive and outside the scene until Instantiate wires it.
        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var n = new GameObject(name) { layer = layer };
            n.self = (object)parent != null && self;
            if ((object)parent != null) n.tr.SetParentRaw(parent);
            map[this] = n;
            map[tr] = n.tr;
            n.tr.localPosition = tr.localPosition;
            n.tr.localRotation = tr.localRotation;
            n.tr.localScale = tr.localScale;
            foreach (var c in comps)
            {
                if (c is Transform || c.destroyed) continue;
                var k = n.Add(c.GetType());
                var b = c as Behaviour;
                if ((object)b != null) ((Behaviour)k).en = b.en;
                map[c] = k;
            }
            foreach (var t in tr.children) t.go.CopyTree(n.tr, map);
            return n;
        }

        internal Component Add(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Add(typeof(T));
            var mb = c as MonoBehaviour;
            if ((object)mb != null && activeInHierarchy) Host.Wake(mb);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in comps) if (c is T) return (T)c;
            return null;
        }

        // This object and its children, depth-first; inactive ones only when includeInactive.
        internal void Collect(Type type, List<Component> into, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in comps)
                if (type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
            foreach (var t in tr.children)
            {
                t.go.Collect(type, into, includeInactive, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            var l = new List<Component>();
            Collect(typeof(T), l, false, true);
            return l.Count > 0 ? (T)l[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var l = new List<Component>();
            Collect(typeof(T), l, includeInactive, false);
            return l.ConvertAll(c => (T)c).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool en = true;

        public bool enabled
        {
            get { return en; }
            set
            {
                if (en == value) return;
                en = value;
                var mb = this as MonoBehaviour;
                if ((object)mb == null || !mb.awoken) return;
                if (en && !mb.live && go.activeInHierarchy) { mb.live = true; Host.Send(mb, "OnEnable"); }
                else if (!en && mb.live) { mb.live = false; Host.Send(mb, "OnDisable"); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        // Runs at once up to the first yield; goes on while disabled, stops when the object is deactivated.
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Host.Method(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            if (!go.activeInHierarchy) return Host.StartRoutine(this, null, methodName);
            object r;
            try { r = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception x) { Host.LogException(x); return null; }
            return Host.StartRoutine(this, r as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { Host.StopRoutines(this, methodName); }
        public void StopAllCoroutines() { Host.StopRoutines(this, null); }

        // Calls the method after that many seconds of scaled time.
        public void Invoke(string methodName, float time) { Host.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

        public Vector3 position
        {
            get { return (object)parentT == null ? lp : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lp); }
            set { lp = (object)parentT == null ? value : Unscale(Quaternion.Inverse(parentT.rotation) * (value - parentT.position), parentT.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return (object)parentT == null ? lr : parentT.rotation * lr; }
            set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        static Vector3 Unscale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // Setting keeps the world position, rotation and scale, as in Unity 4.
        public Transform parent
        {
            get { return parentT; }
            set
            {
                bool was = go.activeInHierarchy;
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParentRaw(value);
                position = p;
                rotation = r;
                ls = (object)parentT == null ? s : Unscale(s, parentT.lossyScale);
                go.ActiveChanged(was);
            }
        }

        internal void SetParentRaw(Transform p)
        {
            if ((object)parentT != null) parentT.children.Remove(this); else Host.roots.Remove(go);
            parentT = p;
            if ((object)p != null) p.children.Add(this); else if (!go.destroyed) Host.roots.Add(go);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        // A direct child by name, or a path of names separated by '/'.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (var part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if ((object)t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }

        // Moves along its own axes.
        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
        // Turns around its own axes.
        public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }
        public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // A running coroutine: a stack of enumerators (nested ones run as sub-coroutines) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int kind;          // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal int frame;         // frame of the yield (end of frame: the frame to resume in)
        internal double until;
        internal Coroutine waitFor;
        internal bool done;
        internal Coroutine() { }
    }

    public static class Time
    {
        internal static double t, real;
        internal static int frames;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return (float)t; } }
        public static float deltaTime { get { return Host.FrameStep * timeScale; } }
        // Simulated: FrameStep per frame whatever the timeScale, so runs are repeatable.
        public static float realtimeSinceStartup { get { return (float)real; } }

        internal static void Reset() { t = real = 0; frames = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public static class Input
    {
        internal static bool held, down, up, pendingDown, pendingUp;
        internal static Vector3 position;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 is ever reported; Unity also reports the right and middle buttons, 1 and
        /// 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static Vector3 mousePosition { get { return position; } }
        // A pressed key is held and up within its one frame.
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Always Portrait, whereas Unity reports the device's current orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Portrait; } }

        internal static void BeginFrame()
        {
            down = pendingDown; up = pendingUp;
            pendingDown = pendingUp = false;
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame() { down = up = false; keys.Clear(); }
        internal static void Reset() { EndFrame(); held = pendingDown = pendingUp = false; pendingKeys.Clear(); position = Vector3.zero; }
    }
}

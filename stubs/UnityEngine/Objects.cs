// Stands in for Unity's object model: Object, GameObject, components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_name;
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : m_name;
            set { if (this is Component c) c.gameObject.name = value; else m_name = value; }
        }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object RawClone() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent);

        // deferred to the end of the frame
        public static void Destroy(Object obj) { if (obj) Engine.destroys.Add(obj); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset, active = true;
        Transform m_transform;
        public int layer;
        /// <summary>
        /// Any string is taken as a tag here; Unity throws for a tag not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => m_transform;
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // asset = true: a prefab asset, kept out of the scene and its player loop.
        internal GameObject(string name, bool asset) : this(name, asset, new Transform()) { }

        internal GameObject(string name, bool asset, Transform t)
        {
            this.name = name;
            this.asset = asset;
            t.go = this;
            m_transform = t;
            components.Add(t);
            if (!asset) Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.p == null || transform.p.gameObject.activeInHierarchy);
        internal bool Live => !asset && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Activated(value);
        }

        // runs Awake/OnEnable or OnDisable down the part of the hierarchy whose activeInHierarchy changed
        internal void Activated(bool on)
        {
            if (asset || destroyed) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    if (on) { mb.Wake(); if (mb.enabled) Engine.Message(mb, "OnEnable"); }
                    else if (mb.awoken && mb.enabled) Engine.Message(mb, "OnDisable");
                }
            foreach (Transform ch in transform.children.ToArray())
                if (ch.gameObject.active) ch.gameObject.Activated(on);
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform)) m_transform = transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb && !asset && activeInHierarchy)
            {
                mb.Wake();
                if (mb.enabled) Engine.Message(mb, "OnEnable");
            }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (c is T t) list.Add(t);
            foreach (Transform ch in transform.children) ch.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.p)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        // Unity's default SendMessageOptions.RequireReceiver: no receiver is an error
        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Engine.Call(mb, methodName, value, out bool has);
                    found |= has;
                }
            if (!found)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// A name with '/' is matched as a whole name here; Unity reads it as a path.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.Live && g.name == name);

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.Live && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// An undefined tag gives an empty array here; Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.Live && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public bool CompareTag(string t) => go.tag == t;
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.Live) Engine.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal bool Runs => awoken && enabled && !destroyed && gameObject.Live;

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Engine.Message(this, "Awake");
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> children = new List<Transform>();
        public bool hasChanged { get; set; } = true;

        void Changed()
        {
            hasChanged = true;
            foreach (Transform c in children) c.Changed();
        }

        public Vector3 localPosition { get => lp; set { lp = value; Changed(); } }
        public Quaternion localRotation { get => lr; set { lr = Quaternion.Normalize(value); Changed(); } }
        public Vector3 localScale { get => ls; set { ls = value; Changed(); } }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => localPosition = p == null ? value : p.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 w = lp + lr * Vector3.Scale(ls, v);
            return p == null ? w : p.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = Quaternion.Inverse(lr) * ((p == null ? w : p.InverseTransformPoint(w)) - lp);
            return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
        }

        // a direction vector with scale applied (what Unity calls TransformVector)
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 w = lr * Vector3.Scale(ls, v);
            return p == null ? w : p.TransformVector(w);
        }

        public Vector3 InverseTransformVector(Vector3 w)
        {
            Vector3 v = Quaternion.Inverse(lr) * (p == null ? w : p.InverseTransformVector(w));
            return new Vector3(v.x / ls.x, v.y / ls.y, v.z / ls.z);
        }

        // in self space: rotation * Euler(eulers)
        public void Rotate(Vector3 eulers) => localRotation = lr * Quaternion.Euler(eulers);

        public Transform parent { get => p; set => SetParent(value, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == p) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = gameObject.activeInHierarchy;
            p?.children.Remove(this);
            p = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                lr = p == null ? wr : Quaternion.Normalize(Quaternion.Inverse(p.rotation) * wr);
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
                lp = p == null ? wp : p.InverseTransformPoint(wp);
            }
            Changed();
            if (was != gameObject.activeInHierarchy) gameObject.Activated(!was);
        }

        public int childCount => children.Count;
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => p == null ? 0 : p.children.IndexOf(this);

        // a child by name, or by a path of names
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        // moves pose, parent and children to a replacement (a RectTransform taking the plain Transform's place)
        internal Transform ReplaceWith(Transform t)
        {
            t.go = go; t.lp = lp; t.lr = lr; t.ls = ls; t.p = p; t.children = children;
            if (p != null) p.children[p.children.IndexOf(this)] = t;
            foreach (Transform c in children) c.p = t;
            go.components[go.components.IndexOf(this)] = t;
            destroyed = true;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Here the anchored position is just the local x and y, and anchors and pivot are kept but
        /// never used. Unity measures it from the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => lp; set => localPosition = new Vector3(value.x, value.y, lp.z); }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
    }

    // Instantiate: deep copy of a hierarchy with its components' field values, references inside it remapped.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object o = original.RawClone();
                o.destroyed = false;
                o.name = original.name + "(Clone)";
                return (T)o;
            }
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            GameObject root = Copy(src, map, made);
            root.name = src.name + "(Clone)";
            foreach (Object c in map.Values)
                if (c is Component && !(c is Transform)) RemapFields(c, c.GetType(), map, 0);
            Transform rt = root.transform;
            if (parent == null) { rt.lp = src.transform.position; rt.lr = src.transform.rotation; }
            else { rt.p = parent; parent.children.Add(rt); }
            foreach (GameObject g in made) { g.asset = false; Engine.objects.Add(g); }
            if (root.activeInHierarchy) root.Activated(true);
            return (T)map[original];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var t = (Transform)s.transform.RawClone();
            t.children = new List<Transform>();
            t.p = null;
            var g = new GameObject(s.name, true, t) { tag = s.tag, layer = s.layer, active = s.active };
            made.Add(g);
            map[s] = g;
            map[s.transform] = t;
            foreach (Component c in s.components)
            {
                if (c is Transform) continue;
                var k = (Component)c.RawClone();
                k.go = g;
                if (k is MonoBehaviour mb) mb.awoken = mb.started = false;
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform ch in s.transform.children)
            {
                GameObject kid = Copy(ch.gameObject, map, made);
                kid.transform.p = t;
                t.children.Add(kid.transform);
            }
            return g;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type t = type; !engineBases.Contains(t); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[type] = list.ToArray();
        }

        static void RemapFields(object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            // Every instance field is copied here, including private ones without
            // [SerializeField], and [NonSerialized] ones are cleared. Unity copies only serialized
            // fields and leaves the rest at their initial values.
            foreach (FieldInfo f in Fields(type))
                if (f.IsNotSerialized) f.SetValue(target, null);
                else if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) f.SetValue(target, Remap(f.GetValue(target), map, depth));
        }

        // Object references into the copied hierarchy go to their copies; arrays, lists and
        // [Serializable] classes are copied (as Unity's serialization copies them); [NonSerialized] fields are cleared.
        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: case string: case Delegate: return v;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) list.Add(Remap(e, map, depth + 1));
                    return list;
            }
            Type t = v.GetType();
            if (t.IsValueType || !t.IsSerializable || t.Namespace?.StartsWith("System") == true || depth > 8) return v;
            object copy = memberwise.Invoke(v, null);
            RemapFields(copy, t, map, depth + 1);
            return copy;
        }
    }
}

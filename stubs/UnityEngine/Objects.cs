// A plain stand-in for the Unity engine, not the engine itself: no rendering, physics or editor.
// It keeps the object hierarchy and runs the message methods, coroutines and pointer input as Unity
// does for the calls the scripts make; a start drives its frames through Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// As in Unity, a destroyed object, or a component of one, equals null.
        /// </summary>
        static bool Gone(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed || (o is Component c && c.gameObject.destroyed);
        }

        public static implicit operator bool(Object o) { return !Gone(o); }
        public static bool operator ==(Object a, Object b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Destroys a game object and its children at once, with OnDestroy on the behaviours that
        /// woke; the scripts destroy no lone component.
        /// </summary>
        public static void Destroy(Object o)
        {
            ((GameObject)o).Kill();
        }

        /// <summary>
        /// Deep copy of a game object: every child and component is copied, and fields of the
        /// copies that point into the original point into the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(c is Transform)) Remap(c, map);
            }
            if (copy.activeInHierarchy) GameObject.Activate(copy);
            return copy;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name as it is, whereas Unity's Instantiate adds
            // "(Clone)" to the name of the top object.
            var go = new GameObject(src.name, false);
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            RectTransform from = (RectTransform)src.transform, to = (RectTransform)go.transform;
            to.localPosition = from.localPosition; to.localRotation = from.localRotation; to.localScale = from.localScale;
            to.anchorMin = from.anchorMin; to.anchorMax = from.anchorMax; to.pivot = from.pivot;
            to.offsetMin = from.offsetMin; to.offsetMax = from.offsetMax; to.sizeDelta = from.sizeDelta;
            to.Attach(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and unserialized ones included,
                // whereas Unity's Instantiate copies only serialized fields.
                Component k = (Component)c.Clone();
                k.gameObject = go;
                if (k is MonoBehaviour m) m.Reset();
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                Copy(child.gameObject, go.transform, map);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    // Each UnityEvent field becomes a new empty event, so the copy loses its
                    // listeners, whereas Unity copies the persistent listeners of a serialized
                    // event.
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
                    else if (v is Events.UnityEvent) f.SetValue(c, Activator.CreateInstance(v.GetType()));
                    else if (v is Object[] a)
                    {
                        var b = (Object[])a.Clone();
                        for (int i = 0; i < b.Length; i++)
                            if (b[i] != null && map.TryGetValue(b[i], out Object m)) b[i] = m;
                        f.SetValue(c, b);
                    }
                }
            }
        }

        internal object Clone()
        {
            return MemberwiseClone();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in FindObjectsOfType<T>()) return t;
            return null;
        }

        /// <summary>
        /// Components of the type on objects active in the hierarchy, as Unity finds them.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; internal set; }

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// Every object has a RectTransform here, so the Type list needs no RectTransform to get one.
        /// </summary>
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelf = active;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            Changed(was);
        }

        internal void Changed(bool was)
        {
            if (!was && activeInHierarchy) Activate(this);
            if (was && !activeInHierarchy) Deactivate(this);
        }

        /// <summary>
        /// Awake on first activation, then OnEnable, then the same for each active child.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m && go.activeInHierarchy) m.Enable();
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m) m.Disable();
            foreach (Transform child in go.transform.children.ToArray())
                Deactivate(child.gameObject);
        }

        /// <summary>
        /// Runs at once, whereas Unity's Destroy takes effect only after the current Update loop,
        /// so here the object equals null on the very next line.
        /// </summary>
        internal void Kill()
        {
            if (destroyed) return;
            Deactivate(this);
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && m.awoken) m.Send("OnDestroy");
            destroyed = true;
            transform.Attach(null);
            all.Remove(this);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Kill();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy) m.Enable();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>
        /// Depth first, the object itself first, then its active children.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform.children)
                if (child.gameObject.activeSelf) Collect(child.gameObject, list);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal bool awoken, live, started;

        internal void Reset()
        {
            awoken = live = started = false;
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (!live && enabled && gameObject.activeInHierarchy)
            {
                live = true;
                Send("OnEnable");
            }
        }

        internal void Disable()
        {
            if (!live) return;
            live = false;
            Player.routines.RemoveAll(r => r.owner == this);
            Send("OnDisable");
        }

        /// <summary>
        /// Calls a message method by name, private and inherited ones included.
        /// </summary>
        internal void Send(string message)
        {
            string key = GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            try
            {
                if (method != null) method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a message method is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>
        /// Runs to the first yield now; the rest resumes in later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (c.Step()) Player.routines.Add(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resume;
        internal int frame;

        internal bool Step()
        {
            frame = Player.frameCount;
            if (!routine.MoveNext()) return false;
            // Only WaitForSeconds adds a delay here; a yielded Coroutine is not waited on, unlike
            // Unity, which waits for it to finish.
            WaitForSeconds w = routine.Current as WaitForSeconds;
            resume = w != null ? Time.time + w.seconds : Time.time;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// The same as localRotation, without the parents' rotations that Unity combines into the
        /// world rotation.
        /// </summary>
        public Quaternion rotation
        {
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 position
        {
            // Sums the local positions up the chain, ignoring the parents' rotation and scale,
            // unlike Unity: a child at (1,0,0) under a parent at (5,0,0) scaled by 2 is at (6,0,0)
            // here and (7,0,0) in Unity.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
        }

        public int childCount { get { return children.Count; } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Transform GetChild(int i) { return children[i]; }

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, whereas Unity's
        /// SetParent keeps the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            bool was = gameObject.activeInHierarchy;
            Attach(p);
            gameObject.Changed(was);
        }

        internal void Attach(Transform p)
        {
            if (!ReferenceEquals(_parent, null)) _parent.children.Remove(this);
            _parent = p;
            if (!ReferenceEquals(p, null)) p.children.Add(this);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            // Ignores rotation and scale, unlike Unity: with the object at (5,0,0), the point
            // (6,2,0) gives (1,2,0).
            return p - position;
        }
    }

    /// <summary>
    /// rect is sizeDelta centred on the object's position, the size the scene gives it.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = Vector2.one / 2, anchorMax = Vector2.one / 2, pivot = Vector2.one / 2;
        public Vector2 offsetMin, offsetMax, sizeDelta;

        /// <summary>
        /// The pivot takes no part here, whereas Unity sets rect.x to minus pivot.x times the
        /// width.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A fixed camera with no game object, whereas Unity's Camera.main finds an enabled camera
        /// tagged MainCamera, or null if there is none.
        /// </summary>
        public static Camera main = new Camera();

        /// <summary>
        /// Screen and world coincide here.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return p;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only logs the object's name; nothing is heard.
        /// </summary>
        public void Play()
        {
            Debug.Log("sound: " + gameObject.name);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }
}

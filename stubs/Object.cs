// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, coroutines and
// transforms. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        public virtual string name { get; set; }

        static bool Missing(Object o) => (object)o == null || o.dead;
        /// <summary> A destroyed object compares equal to null. </summary>
        public static bool operator ==(Object a, Object b) => Missing(a) ? Missing(b) : !Missing(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Missing(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && dead;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Copies the whole hierarchy of the original's object, with references inside it pointing at
        /// the copies, and returns the copy of the original.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject from = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(from, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, (Component)pair.Value, map);
            copy.transform.localPosition = from.transform.position;
            copy.transform.localRotation = from.transform.rotation;
            copy.transform.localScale = from.transform.lossyScale;
            copy.name = from.name + "(Clone)";
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = from.tag;
            go.layer = from.layer;
            go.active = from.active;
            map[from] = go;
            map[from.transform] = go.transform;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform.localScale = from.transform.localScale;
            if (from.transform is RectTransform r)
                ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            foreach (Component c in from.components)
                if (!(c is Transform))
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in from.transform.children)
            {
                Transform t = Copy(child.gameObject, map).transform;
                t._parent = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        /// <summary>
        /// Every instance field declared from the component's own type up to Component is copied,
        /// public or private, serialized or not, while Unity copies only serialized fields. An
        /// Object reference into the copied hierarchy is redirected to its copy, an Object[] is
        /// cloned with its entries redirected, and any other reference, a List included, stays
        /// shared with the original.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out Object mapped))
                        v = mapped;
                    else if (v is Object[] array)
                    {
                        var a = (Object[])array.Clone();
                        for (int i = 0; i < a.Length; i++)
                            if (a[i] != null && map.TryGetValue(a[i], out mapped)) a[i] = mapped;
                        v = a;
                    }
                    f.SetValue(to, v);
                }
            to.Cloned();
        }

        public static void Destroy(Object o) => Engine.Destroy(o);
        /// <summary>
        /// Destroy and DestroyImmediate make the same call here, while in Unity only
        /// DestroyImmediate acts at once and Destroy waits until after the current Update loop.
        /// </summary>
        public static void DestroyImmediate(Object o) => Engine.Destroy(o);

        /// <summary> Keeps the object's root through scene loads. </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            // A child is not refused: its topmost ancestor is marked kept instead, while Unity
            // applies DontDestroyOnLoad only to root objects and warns otherwise.
            Transform t = o is GameObject g ? g.transform : ((Component)o).transform;
            while (t._parent != null) t = t._parent;
            t.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;
        /// <summary>
        /// Any string is taken as a tag, while Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (Type t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
            Engine.objects.Add(this);
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type));
            if (!Engine.building && activeInHierarchy) Engine.Wake(this);
            return c;
        }

        /// <summary> The first active object of that name. </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary> Called once when the component's object is first active, before Awake. </summary>
        internal virtual void Awaken() { }
        /// <summary> Called on a copy made by Instantiate, once its fields are copied. </summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property, so setting it calls no OnEnable or OnDisable as it would in Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));
        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Call(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
        /// <summary>
        /// Writes to standard output rather than to Unity's log as Debug.Log does.
        /// </summary>
        public static void print(object message) => Console.WriteLine(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary> Setting the parent keeps the world position, rotation and scale. </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                localScale = value == null ? s : Divide(s, value.lossyScale);
            }
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Looks only at direct children whose name matches exactly, while Unity's Find also takes
        /// a path of names split by slashes.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        /// <summary> Moves along the object's own axes. </summary>
        public void Translate(Vector3 translation) => position += rotation * translation;
        /// <summary> Turns about the object's own axes. </summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    }

    /// <summary> A UI object's transform: anchoredPosition is the local x and y. </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}

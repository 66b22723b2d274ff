// Stand-in for the Unity engine (not Unity itself): objects, components, the transform hierarchy
// and MonoBehaviour's messages, invokes and coroutines, as the game's scripts call them. The frame
// loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool isDestroyed;

        internal virtual Object NameHolder => this;

        internal Object MemberwiseCloneForCopy() => (Object)MemberwiseClone();

        public string name { get => NameHolder.objName; set => NameHolder.objName = value; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isDestroyed, bNull = b is null || b.isDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && this == null;
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives only the name, unlike Unity, whose ToString adds the type in parentheses after the
        /// name.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Clone(original, position, rotation);

        /// <summary> Destroys a GameObject (with its children) or a component at the end of the frame. </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.dontDestroyOnLoad = true;
        }

        /// <summary> The first component of type T on an active GameObject. </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroyOnLoad;
        internal bool pendingDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            Attach(Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type t in componentTypes)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && !isDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.isDestroyed) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.isDestroyed) found.Add(t);
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(UI.Graphic).IsAssignableFrom(type))
            {
                UseRectTransform();
                if (GetComponent<CanvasRenderer>() == null) AddComponent(typeof(CanvasRenderer));
            }
            Component c = (Component)Activator.CreateInstance(type);
            Engine.ApplySerializedDefaults(c);
            Attach(c);
            Engine.Refresh(this);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        /// <summary> A UI component needs a RectTransform, so the plain Transform is swapped for one. </summary>
        void UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform) return;
            var rt = new RectTransform { owner = this, localPos = old.localPos, localRot = old.localRot, localScaleField = old.localScaleField, parentT = old.parentT };
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children) child.parentT = rt;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            components[0] = rt;
        }

        /// <summary> The first active GameObject with this name. </summary>
        public static GameObject Find(string name)
        {
            // A name containing '/' is compared as one whole name here, unlike Unity, which treats
            // it as a path down the hierarchy.
            foreach (GameObject go in Engine.Live())
                if (go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        /// <summary>
        /// Calls the named method, private ones too, on every MonoBehaviour of this object, with the
        /// value when the method takes one argument. An inactive object gets no message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.isDestroyed)
                    received |= Engine.CallMessage(mb, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        internal override Object NameHolder => owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    /// <summary> Position, rotation and scale. Parents add their position (a translation hierarchy). </summary>
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScaleField = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.position + localPos;
            set => localPos = parentT == null ? value : value - parentT.position;
        }
        public Vector3 localScale { get => localScaleField; set => localScaleField = value; }
        /// <summary>
        /// rotation and eulerAngles read and write the local rotation, with no parent's rotation
        /// combined, unlike Unity, where rotation is the world rotation and localRotation is the
        /// local one.
        /// </summary>
        public Quaternion rotation { get => localRot; set => localRot = value; }
        public Vector3 eulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Transform parent { get => parentT; set => SetParent(value); }

        /// <summary> Moves this under a new parent, keeping its world position, as the last child. </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            position = world;
            Engine.Refresh(gameObject);
        }

        public Transform GetChild(int index) => children[index];
        public int childCount => children.Count;
        /// <summary>
        /// A root object always reports 0 here, unlike Unity, which gives its index among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root object is left where it is, unlike Unity, which reorders the scene's root
            // objects.
            if (parentT == null) return;
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    /// <summary> A UI transform; anchors sit together, so anchoredPosition is the local x and y. </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPos.x, localPos.y);
            set => localPos = new Vector3(value.x, value.y, localPos.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set { enabledField = value; if (this is MonoBehaviour mb) Engine.Sync(mb); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal readonly List<Engine.InvokeEntry> invokes = new List<Engine.InvokeEntry>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => invokes.Add(new Engine.InvokeEntry(methodName, Time.timeD + time, -1));

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => invokes.Add(new Engine.InvokeEntry(methodName, Time.timeD + time, repeatRate));

        public void CancelInvoke() => invokes.Clear();

        public void CancelInvoke(string methodName) => invokes.RemoveAll(e => e.method == methodName);

        public bool IsInvoking(string methodName) => invokes.Exists(e => e.method == methodName);

        /// <summary> Runs the routine up to its first yield now, then on later frames as its yields allow. </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.isDone = true;
            coroutines.Clear();
        }
    }

    public class YieldInstruction { }

    internal interface IDoneInstruction { bool isDone { get; } }

    public sealed class Coroutine : YieldInstruction, IDoneInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        public bool isDone { get; internal set; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute() : this(8) { }
        public SpaceAttribute(float height) { this.height = height; }
    }
}

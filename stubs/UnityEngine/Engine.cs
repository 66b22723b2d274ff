// Stand-in for the Unity engine (not Unity itself): the frame loop, the lifecycle messages, scene
// loading and Instantiate's copy, plus Host, the engine's part that a start program or a test drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// The engine's side of a run: scenes are registered as builders (code that creates the scene's
    /// objects the way the scene file holds them), then frames are stepped on a fixed 1/60 s.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        /// <summary> Simulated seconds an async scene load takes to reach 0.9. </summary>
        public static float AsyncLoadSeconds;

        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;

        /// <summary> Clears the world and time, then loads the first scene now. </summary>
        public static void Start(string firstScene)
        {
            Engine.Reset();
            Engine.LoadSceneNow(firstScene);
        }

        /// <summary> Sets the pointer (screen pixels) and its button for the coming frames. </summary>
        public static void SetPointer(Vector2 screenPosition, bool down)
        {
            Input.mousePositionField = screenPosition;
            Input.wantDown = down;
        }

        /// <summary>
        /// Delivers a pointer click to the click handlers of an active object, unless a CanvasGroup on
        /// it or a parent (up to one that ignores parent groups) has blocksRaycasts off.
        /// </summary>
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy) return;
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group == null || !group.enabled) continue;
                if (!group.blocksRaycasts) return;
                if (group.ignoreParentGroups) break;
            }
            var data = new EventSystems.PointerEventData { position = Input.mousePosition };
            foreach (Component c in target.components.ToArray())
                if (c is EventSystems.IPointerClickHandler h && (!(c is Behaviour b) || b.enabled)) h.OnPointerClick(data);
        }

        public static void Step() => Engine.Step();

        public static void Run(float seconds)
        {
            double end = Time.timeD + seconds - FrameTime / 2;
            while (Time.timeD < end) Engine.Step();
        }

        /// <summary> Steps frames until the condition holds; false when maxSeconds pass first. </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.timeD + maxSeconds;
            while (!condition())
            {
                if (Time.timeD >= end) return false;
                Engine.Step();
            }
            return true;
        }
    }

    internal static class Engine
    {
        internal sealed class InvokeEntry
        {
            internal readonly string method;
            internal double due;
            internal readonly float rate;

            internal InvokeEntry(string method, double due, float rate) { this.method = method; this.due = due; this.rate = rate; }
        }

        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string activeScene = "";
        internal static int frameCount;
        static bool loading;
        static string pendingScene;
        static AsyncOperation pendingAsync;
        static double asyncStart;

        internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.isDestroyed).ToArray();

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Reset()
        {
            foreach (GameObject go in objects) MarkDestroyed(go);
            objects.Clear();
            toDestroy.Clear();
            pendingScene = null;
            pendingAsync = null;
            frameCount = 0;
            Time.timeD = 0;
            Input.wantDown = Input.down = Input.prevDown = false;
            Input.mousePositionField = Vector2.zero;
            activeScene = "";
        }

        // ---------------- lifecycle ----------------

        /// <summary> Brings every MonoBehaviour under the object up to date with its active state. </summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Sync(mb);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.isDestroyed || loading) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            active = mb.gameObject.activeInHierarchy;
            bool enable = active && mb.enabled && mb.awoken;
            if (enable && !mb.enableCalled)
            {
                mb.enableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
            else if (!enable && mb.enableCalled)
            {
                mb.enableCalled = false;
                CallMessage(mb, "OnDisable", null);
            }
            if (!mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
        }

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name, args)] = found;
        }

        /// <summary> Calls a message by name; an exception is logged, as Unity does. False when there is no such method. </summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            object[] args = { value };
            if (m == null || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                m = FindMethod(mb.GetType(), name, 0);
                args = null;
            }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ---------------- the frame ----------------

        internal static void Step()
        {
            frameCount++;
            Time.timeD += Host.FrameTime;
            Input.prevDown = Input.down;
            Input.down = Input.wantDown;
            WWW.WaitForPending();

            MonoBehaviour[] all = Behaviours();
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && !mb.started)
                {
                    mb.started = true;
                    CallMessage(mb, "Start", null);
                }
            // Only Start and Update are sent each frame, with no FixedUpdate, LateUpdate or OnGUI,
            // unlike Unity, which sends these too.
            foreach (MonoBehaviour mb in all)
                if (Runs(mb) && mb.started) CallMessage(mb, "Update", null);

            foreach (MonoBehaviour mb in all) RunInvokes(mb);
            foreach (MonoBehaviour mb in all)
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (!co.isDone && Ready(co)) Advance(co);

            // Bodies fall once per frame under a fixed 9.81, with no collisions, velocity or
            // gravityScale, unlike Unity, which moves them in fixed physics steps and resolves
            // contacts.
            foreach (GameObject go in Live())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody2D>() is Rigidbody2D rb) rb.Fall(Host.FrameTime);

            EndOfFrame();
        }

        static bool Runs(MonoBehaviour mb) => !mb.isDestroyed && !mb.gameObject.pendingDestroy && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        static MonoBehaviour[] Behaviours()
            => objects.Where(o => !o.isDestroyed).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (InvokeEntry e in mb.invokes.ToArray())
            {
                if (mb.isDestroyed || !mb.invokes.Contains(e) || Time.timeD < e.due - 1e-6) continue;
                if (e.rate >= 0) e.due += Math.Max(e.rate, Host.FrameTime);
                else mb.invokes.Remove(e);
                if (!CallMessage(mb, e.method, null))
                    Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case WaitForSeconds _: return frameCount > co.yieldFrame && Time.timeD >= co.resumeAt - 1e-6;
                case IDoneInstruction d: return d.isDone;
                default: return frameCount > co.yieldFrame;
            }
        }

        /// <summary> Runs the coroutine to its next yield. </summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.isDone)
            {
                bool more;
                try { more = co.stack.Peek().MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.isDone = true;
                        co.owner.coroutines.Remove(co);
                    }
                    continue;
                }
                object current = co.stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = current;
                co.yieldFrame = frameCount;
                if (current is WaitForSeconds w) co.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        // ---------------- destroy and scenes ----------------

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.isDestroyed) return;
            if (obj is GameObject go) go.pendingDestroy = true;
            toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            if (obj is Component c)
            {
                // No OnDestroy is sent, either for a component here or for a GameObject's
                // components below, unlike Unity, which calls OnDestroy on each destroyed
                // MonoBehaviour whose object had been active.
                if (c is MonoBehaviour mb && mb.enableCalled) CallMessage(mb, "OnDisable", null);
                c.isDestroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            go.transform.parentT?.children.Remove(go.transform);
            go.transform.parentT = null;
            go.activeSelfField = false;
            Refresh(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.isDestroyed = true;
            foreach (Component c in go.components)
            {
                c.isDestroyed = true;
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.invokes.Clear(); }
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void EndOfFrame()
        {
            FlushDestroys();
            if (pendingAsync != null)
            {
                AsyncOperation op = pendingAsync;
                if (op.progress < 0.9f)
                    op.progress = Host.AsyncLoadSeconds <= 0 ? 0.9f
                        : Math.Min(0.9f, (float)((Time.timeD - asyncStart) / Host.AsyncLoadSeconds * 0.9));
                else if (op.allowSceneActivation)
                {
                    pendingAsync = null;
                    LoadSceneNow(op.sceneName);
                    op.progress = 1;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
            FlushDestroys();
        }

        static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            objects.RemoveAll(o => o.isDestroyed);
        }

        internal static void RequestScene(string name)
        {
            if (builders.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            if (!builders.ContainsKey(name))
            {
                RequestScene(name);
                return null;
            }
            asyncStart = Time.timeD;
            return pendingAsync = new AsyncOperation { sceneName = name };
        }

        /// <summary> Destroys what is not kept across loads, then builds the scene and wakes its objects. </summary>
        internal static void LoadSceneNow(string name)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                RequestScene(name);
                return;
            }
            foreach (GameObject go in Live())
                if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
            objects.RemoveAll(o => o.isDestroyed);
            activeScene = name;
            int first = objects.Count;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in objects.Skip(first).ToArray())
                if (go.transform.parent == null) Refresh(go);
        }

        // ---------------- serialization ----------------

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Only public instance fields that are not readonly count here, unlike Unity, which
            // also serializes private fields marked SerializeField and leaves out those marked
            // NonSerialized. So Instantiate here does not copy the former and still copies the
            // latter.
            for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) yield return f;
        }

        /// <summary>
        /// A script in a scene comes with its serialized fields filled: empty arrays, empty strings
        /// and new UnityEvents where the code leaves them null.
        /// </summary>
        internal static void ApplySerializedDefaults(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        // ---------------- Instantiate ----------------

        /// <summary>
        /// Copies a GameObject with its children and components; references inside the copy point
        /// at the copy. A component passed in gives the same component of the copy.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            if (position.HasValue) copy.transform.rotation = rotation;
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is MonoBehaviour)
                    foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            var go = new GameObject(source.name, st is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfField = source.activeSelfField;
            Transform t = go.transform;
            t.localPos = st.localPos;
            t.localRot = st.localRot;
            t.localScaleField = st.localScaleField;
            if (st is RectTransform srt) { ((RectTransform)t).sizeDelta = srt.sizeDelta; ((RectTransform)t).pivot = srt.pivot; }
            t.parentT = parent;
            parent?.children.Add(t);
            map[source] = go;
            map[st] = t;
            foreach (Component c in source.components.Skip(1))
            {
                Component cc;
                if (c is MonoBehaviour mb)
                {
                    var nb = (MonoBehaviour)Activator.CreateInstance(c.GetType());
                    nb.enabledField = mb.enabledField;
                    cc = nb;
                }
                else cc = (Component)c.MemberwiseCloneForCopy();
                go.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is UnityEventBase ev) return ev.CopyPersistent();
            // Any other value, such as a List or a serializable class instance, goes to the copy
            // as the same reference, so the original and the copy share it, unlike Unity, which
            // gives the copy its own deserialized list or object.
            return value;
        }
    }
}

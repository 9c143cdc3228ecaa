// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour,
// ScriptableObject): a small, real version of the hierarchy, Instantiate (a deep copy whose inner references
// point to the copies), the Awake/OnEnable/Start/FixedUpdate/Update lifecycle and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }

    public class Object
    {
        [SerializeField] private string m_Name = "";
        internal bool destroyed;
        public string name { get => m_Name; set => m_Name = value; }
        /// <summary>
        /// Gives the short type name, as in "Player (GameObject)", whereas Unity also prints the
        /// namespace, as in "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && IsNull(this));
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0f) { Engine.timedDestroys.Add((obj, Time.time + t)); return; }
            if (!Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Engine.Clone(original, null, true, go => { go.transform.position = position; go.transform.rotation = rotation; });
            return clone;
        }
        public static T FindObjectOfType<T>() where T : Object => Engine.AllSceneComponents().OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.AllSceneComponents().OfType<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            // Only Awake runs here; Unity also calls OnEnable on a newly created ScriptableObject.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Invoke(so, "Awake");
            return so;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        [SerializeField] internal bool m_Active = true;
        internal bool isPrefab;
        internal bool dontDestroyOnLoad;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool prefab, bool rect = false)
        {
            this.name = name;
            isPrefab = prefab;
            components.Add(rect ? new RectTransform() : new Transform());
            components[0].gameObject = this;
            if (!prefab) Engine.sceneObjects.Add(this);
        }
        public GameObject(string name, params Type[] types) : this(name, false, types.Contains(typeof(RectTransform)))
        {
            foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !isPrefab && !destroyed;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (!inScene) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (inScene && activeInHierarchy) Engine.Wake(c);
            return c;
        }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(transform, result, includeInactive);
            return result.ToArray();
        }
        static void Collect<T>(Transform t, List<T> result, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeSelf) return;
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.children.ToArray()) Collect(child, result, includeInactive);
        }
        /// <summary>
        /// Walks every ancestor whether or not it is active, whereas Unity's GetComponentInParent
        /// skips inactive GameObjects unless asked to include them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name) =>
            Engine.sceneObjects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; internal set { m_GameObject = value; } }
        public Transform transform => gameObject.transform;
        public new string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        internal bool awoken, started, onEnableCalled;
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || !gameObject.inScene || !gameObject.activeInHierarchy || !awoken) return;
                if (value) Engine.EnableCall(this); else Engine.DisableCall(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public Transform Find(string n)
        {
            var parts = n.Split('/');
            Transform t = this;
            foreach (var p in parts) { t = t.children.FirstOrDefault(c => c.gameObject.name == p); if (t == null) return null; }
            return t;
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            // Only a move into an active hierarchy is handled; moving an active object under an
            // inactive parent calls no OnDisable here, unlike Unity.
            if (gameObject.inScene && !was && gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }
        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, localPosition);
            set => localPosition = m_Parent == null ? value : Vector3.Scale(Inv(m_Parent.lossyScale), Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position));
        }
        static Vector3 Inv(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
    }

    /// <summary>The stand-in's player loop: what the engine does each frame, and its scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(Object obj, float time)> timedDestroys = new List<(Object, float)>();
        /// <summary>Work the host runs at the end of a frame (e.g. a scene change).</summary>
        public static readonly List<Action> endOfFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            return methods[(type, name)] = m;
        }

        internal static void Invoke(object target, string name)
        {
            var m = Method(target.GetType(), name);
            if (m == null) return;
            try { m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Invoke(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && !c.onEnableCalled) EnableCall(b);
        }
        internal static void EnableCall(Behaviour b) { b.onEnableCalled = true; Invoke(b, "OnEnable"); }
        internal static void DisableCall(Behaviour b) { if (!b.onEnableCalled) return; b.onEnableCalled = false; Invoke(b, "OnDisable"); }

        internal static void Activate(GameObject go)
        {
            foreach (var g in Hierarchy(go.transform))
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray()) if (!c.destroyed) Wake(c);
            }
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Hierarchy(go.transform))
                foreach (var c in g.components.ToArray()) if (c is Behaviour b) DisableCall(b);
        }
        internal static IEnumerable<GameObject> Hierarchy(Transform t)
        {
            yield return t.gameObject;
            foreach (var c in t.children.ToArray())
                foreach (var g in Hierarchy(c)) yield return g;
        }

        internal static IEnumerable<Component> AllSceneComponents() =>
            sceneObjects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed);

        /// <summary>The whole hierarchy is disabled, then told it is destroyed (parents first, everything still
        /// reachable meanwhile, as in Unity), then removed.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj || dying.Contains(obj)) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go.transform).ToList();
                dying.UnionWith(all);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is Behaviour b && g.inScene) DisableCall(b);
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c.awoken && !c.destroyed) Invoke(c, "OnDestroy");
                foreach (var g in all)
                {
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    sceneObjects.Remove(g);
                    dying.Remove(g);
                }
                go.transform.m_Parent?.children.Remove(go.transform);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }
        static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && c.gameObject.inScene) DisableCall(b);
            if (c.awoken) Invoke(c, "OnDestroy");
            c.destroyed = true;
        }

        /// <summary>One frame: Start for new behaviours, FixedUpdate then Update on every active behaviour, then pending destroys.</summary>
        public static void Tick()
        {
            // FixedUpdate runs exactly once per Tick, with deltaTime equal to fixedDeltaTime,
            // whereas Unity runs FixedUpdate zero or more times per frame and gives Update the
            // real frame time.
            Time.deltaTime = Time.fixedDeltaTime;
            var behaviours = AllSceneComponents().OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours)
                if (!b.started && Live(b)) { b.started = true; Invoke(b, "Start"); }
            foreach (var name in new[] { "FixedUpdate", "Update", "LateUpdate" })
                foreach (var b in behaviours)
                    if (b.started && Live(b)) Invoke(b, name);
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.EndFrame();
            foreach (var td in timedDestroys.ToArray())
                if (td.time <= Time.time) { timedDestroys.Remove(td); Object.Destroy(td.obj); }
            FlushDestroys();
            foreach (var a in endOfFrame.ToArray()) { endOfFrame.Remove(a); a(); }
        }
        public static void Tick(int frames) { for (int i = 0; i < frames; i++) Tick(); }
        /// <summary>Ticks for the given seconds of game time.</summary>
        public static void Run(float seconds) => Tick((int)Math.Round(seconds / Time.fixedDeltaTime));
        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;
        public static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>Unloads the scene: destroys every scene object not kept with DontDestroyOnLoad.</summary>
        public static void UnloadScene()
        {
            foreach (var go in sceneObjects.ToArray())
                if (go && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
        }

        // ---- Instantiate: a deep copy of the hierarchy whose inner references point to the copies ----
        internal static Object Clone(Object original, Transform parent, bool intoScene, Action<GameObject> place = null)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, intoScene, place);
            if (original is Component comp)
            {
                var cgo = CloneGameObject(comp.gameObject, parent, intoScene, place, out var map);
                return (Object)map[comp];
            }
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static GameObject CloneGameObject(GameObject original, Transform parent, bool intoScene, Action<GameObject> place = null) =>
            CloneGameObject(original, parent, intoScene, place, out _);

        internal static GameObject CloneGameObject(GameObject original, Transform parent, bool intoScene, Action<GameObject> place, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyHierarchy(original, map, intoScene);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Transform ot)
                {
                    var ct = (Transform)pair.Value;
                    ct.localPosition = ot.localPosition; ct.localRotation = ot.localRotation; ct.localScale = ot.localScale;
                    if (ot is RectTransform ort && ct is RectTransform crt) crt.pivot = ort.pivot;
                }
                else if (pair.Key is Component oc) CopyFields(oc, pair.Value, map);
            }
            if (parent != null) { root.transform.m_Parent = parent; parent.children.Add(root.transform); }
            place?.Invoke(root);
            if (intoScene && root.activeInHierarchy) Activate(root);
            return root;
        }

        static GameObject CopyHierarchy(GameObject o, Dictionary<object, object> map, bool intoScene)
        {
            var c = new GameObject(o.name, !intoScene, o.transform is RectTransform) { m_Active = o.m_Active, layer = o.layer, tag = o.tag };
            map[o] = c;
            map[o.transform] = c.transform;
            foreach (var comp in o.components.Skip(1))
            {
                if (comp.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(comp.GetType(), true);
                cc.gameObject = c;
                c.components.Add(cc);
                map[comp] = cc;
            }
            foreach (var child in o.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                var cchild = CopyHierarchy(child.gameObject, map, intoScene);
                cchild.transform.m_Parent = c.transform;
                c.transform.children.Add(cchild.transform);
            }
            return c;
        }

        /// <summary>
        /// Readonly fields pass this test, though Unity's serializer leaves them out; the other
        /// rules (not static, not const, not [NonSerialized], public or [SerializeField]) match.
        /// </summary>
        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f) && f.DeclaringType != typeof(Component)) yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                if (from is Object && f.Name == "m_Name" && from is Component) continue;
                var value = f.GetValue(from);
                var copy = CopyValue(value, map);
                if (copy == null && value != null) continue; // a type Unity can't serialize: the copy keeps its own initial value
                f.SetValue(to, copy);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Type || (type.IsValueType && type.Namespace == "UnityEngine")) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            if (type.IsValueType || type.IsSerializable)
            {
                var copy = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
                CopyFields(v, copy, map);
                return copy;
            }
            return null;
        }
    }
}

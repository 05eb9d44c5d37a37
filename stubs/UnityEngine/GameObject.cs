// Stand-in of the Unity engine (not the engine): GameObject, Component, Transform, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal bool dontDestroyOnLoad;
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            All.Add(this);
            transform = new Transform { gameObject = this, name = name };
            Components.Add(transform);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        /// <summary>
        /// This always gives the active scene, whereas Unity gives the scene the object belongs to.
        /// </summary>
        public Scene scene => SceneManagement.SceneManager.GetActiveScene();
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            ChangeHierarchy(() => _activeSelf = value);
        }

        internal void ChangeHierarchy(Action change)
        {
            var before = SelfAndChildren().Where(g => g.activeInHierarchy).ToList();
            change();
            foreach (var g in SelfAndChildren())
            {
                bool now = g.activeInHierarchy;
                if (before.Contains(g) == now) continue;
                foreach (var b in g.Components.OfType<Behaviour>().ToArray())
                    if (now) b.Activate(); else if (b.enabled) b.Deactivate();
            }
        }

        internal IEnumerable<GameObject> SelfAndChildren()
        {
            yield return this;
            foreach (var child in transform.Children.ToArray())
                foreach (var g in child.gameObject.SelfAndChildren()) yield return g;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in require.Types)
                    if (GetComponent(required) == null && !required.IsAbstract) AddComponent(required);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            component.name = name;
            Components.Add(component);
            Placeholders.Fill(component);
            if (component is Behaviour b && activeInHierarchy) b.Activate();
            return component;
        }

        internal void RemoveComponent(Component c)
        {
            if (!Components.Contains(c)) return;
            if (c is Behaviour b) b.Shutdown(activeInHierarchy);
            Components.Remove(c);
            c._destroyed = true;
        }

        internal void DestroyObject()
        {
            if (_destroyed) return;
            foreach (var child in transform.Children.ToArray()) child.gameObject.DestroyObject();
            foreach (var c in Components.ToArray()) if (c is Behaviour) RemoveComponent(c);
            transform.SetParent(null);
            _destroyed = true;
            foreach (var c in Components) c._destroyed = true;
            All.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(parent, map);
            // References inside the copied hierarchy, also in arrays, point at their copies, as the
            // engine's do.
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped))
                            f.SetValue(c, mapped);
                        else if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) && f.GetValue(c) is Array items)
                        {
                            var copied = Array.CreateInstance(f.FieldType.GetElementType(), items.Length);
                            for (var i = 0; i < items.Length; i++)
                                copied.SetValue(items.GetValue(i) is Object item && map.TryGetValue(item, out var mappedItem) ? mappedItem : items.GetValue(i), i);
                            f.SetValue(c, copied);
                        }
            foreach (var g in copy.SelfAndChildren().ToArray())
                if (g.activeInHierarchy)
                    foreach (var b in g.Components.OfType<Behaviour>().ToArray()) b.Activate();
            return copy;
        }

        GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name + "(Clone)") { _activeSelf = _activeSelf, tag = tag, layer = layer };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.CopyFrom(transform);
            foreach (var c in Components.Where(c => !(c is Transform)))
            {
                var cc = (Component)c.CloneComponent();
                cc.gameObject = copy;
                cc._destroyed = false;
                copy.Components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in transform.Children.ToArray()) child.gameObject.CloneTree(copy.transform, map);
            return copy;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => Components.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => Components.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            SelfAndChildren().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public bool CompareTag(string t) => tag == t;

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        /// <summary>
        /// The options are ignored here. Unity logs an error when RequireReceiver finds no method,
        /// but here a missing receiver passes silently.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var b in Components.OfType<MonoBehaviour>().ToArray())
                Messages.Invoke(b, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var g in SelfAndChildren().ToArray()) g.SendMessage(methodName, value, options);
        }

        /// <summary>
        /// Only the exact object name is matched here, whereas Unity also accepts a slash-separated
        /// hierarchy path.
        /// </summary>
        public static GameObject Find(string name) => All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives null here, whereas Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => All.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        internal virtual object CloneComponent()
        {
            var copy = (Component)MemberwiseClone();
            copy.NewInstanceID();
            object fresh = null;
            for (var t = GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(this);
                    // Listeners added while playing are not copied with an object, as the engine's are not.
                    if (f.FieldType.BaseType?.Namespace == "UnityEngine.Events" || f.FieldType.Namespace == "UnityEngine.Events")
                        f.SetValue(copy, Activator.CreateInstance(f.FieldType));
                    else if (t.Assembly == typeof(Object).Assembly)
                        continue;
                    // A game component's copy has its serialized fields (arrays and lists copied) and
                    // the rest as a new one has them.
                    else if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized)
                        f.SetValue(copy, value is Array array ? array.Clone() : value is IList list && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), list) : value);
                    else
                        f.SetValue(copy, f.GetValue(fresh ?? (fresh = Activator.CreateInstance(GetType(), true))));
                }
            return copy;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started, active;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!gameObject.activeInHierarchy || !awoken) return;
                if (value) Messages.Invoke(this, "OnEnable"); else Messages.Invoke(this, "OnDisable");
                active = value;
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

        internal override object CloneComponent()
        {
            var copy = (Behaviour)base.CloneComponent();
            copy.awoken = copy.started = copy.active = false;
            return copy;
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Messages.Invoke(this, "Awake"); }
            if (_destroyed || !enabled || active) return;
            active = true;
            Messages.Invoke(this, "OnEnable");
        }

        internal void Deactivate()
        {
            if (!active) return;
            active = false;
            Messages.Invoke(this, "OnDisable");
            (this as MonoBehaviour)?.StopAllCoroutines();
        }

        internal void Shutdown(bool wasActive)
        {
            if (wasActive) Deactivate();
            if (awoken) Messages.Invoke(this, "OnDestroy");
        }
    }

    /// <summary>Finds and calls the engine's message methods (Awake, Start, Update, ...) by name.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        internal static object Invoke(object target, string name, object arg = null)
        {
            var method = Find(target.GetType(), name);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue((type, name), out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                return Cache[(type, name)] = found;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            // Only parent positions are added here; parent rotation and scale are ignored, unlike
            // in Unity.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>
        /// Rotation is the local rotation, and lossyScale below is the local scale, because parents
        /// are not taken into account here, unlike in Unity.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Vector3 lossyScale => localScale;
        /// <summary>
        /// These axes are fixed world axes that do not follow the transform's rotation, whereas in
        /// Unity they turn with it.
        /// </summary>
        public Vector3 right => Vector3.right;
        public Vector3 up => Vector3.up;
        public Vector3 forward => Vector3.forward;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => Children.Count;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// worldPositionStays is ignored here. localPosition is kept, so the world position moves
        /// with the new parent, whereas Unity keeps the world pose when the flag is true.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (_parent == newParent) return;
            // Moving into or out of an inactive hierarchy wakes or puts to sleep what it holds.
            gameObject.ChangeHierarchy(() =>
            {
                _parent?.Children.Remove(this);
                _parent = newParent;
                _parent?.Children.Add(this);
            });
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        public Transform GetChild(int index) => Children[index];
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.Children.IndexOf(this);
        public void SetSiblingIndex(int index) { if (_parent == null) return; _parent.Children.Remove(this); _parent.Children.Insert(Math.Min(index, _parent.Children.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        /// <summary>
        /// Only direct children are searched, by exact name, whereas Unity also follows
        /// slash-separated paths.
        /// </summary>
        public Transform Find(string n) => Children.FirstOrDefault(c => c.gameObject.name == n);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (var c in Children.ToArray()) c.SetParent(null); }
        public void Translate(Vector3 v) => localPosition += v;
        public void Rotate(Vector3 e) => localEulerAngles += e;
        /// <summary>
        /// LookAt does nothing here, unlike Unity, which turns the transform toward the point.
        /// </summary>
        public void LookAt(Vector3 p) { }
        /// <summary>
        /// Only the position is applied here; rotation and scale are ignored, unlike in Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public Vector3 InverseTransformPoint(Vector3 p) => p - position;
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// The rect always starts at 0,0 and has sizeDelta as its size, whereas Unity works it out
        /// from the anchors, the pivot and the parent's size.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size) { sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size); }
        /// <summary>
        /// The array is left unchanged here, whereas Unity fills it with the four world-space
        /// corners.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners) { }
        public enum Axis { Horizontal, Vertical }
    }
}

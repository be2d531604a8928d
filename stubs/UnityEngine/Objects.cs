// Stand-in of the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// real objects, components, hierarchy, Find, Instantiate (deep copy) and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] string _name;

        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b) =>
            Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && !Alive(this));
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj)) PlayerLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _keepOnLoad;
        [NonSerialized] internal bool _isAsset;
        internal bool _active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            _isAsset = PlayerLoop.CreatingAssets;
            AddComponent<Transform>();
            PlayerLoop.Register(this);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            _isAsset = asset;
        }

        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _active;
        internal bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !_destroyed && !_isAsset;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            if (value && activeInHierarchy && InScene) PlayerLoop.WakeTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (InScene && activeInHierarchy) PlayerLoop.Wake(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        internal Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in _components)
                for (Type t = c.GetType(); t != null && !c._destroyed; t = t.BaseType)
                    if (t.Name == type) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform._children)
            {
                if (!child.gameObject._active) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (go.name != path[0] || !go.activeInHierarchy) continue;
                if (path.Length == 1) return go;
                Transform t = go.transform.Find(string.Join("/", path, 1, path.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) =>
            PlayerLoop.SceneObjects().FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(string type) => _gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _started;

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = PlayerLoop.FindMessage(GetType(), methodName);
            return PlayerLoop.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;

        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?._children.Remove(this);
                _parent = value;
                value?._children.Add(this);
                position = p;
                rotation = r;
            }
        }

        internal Transform root => _parent == null ? this : _parent.root;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * p;
        public Vector3 InverseTransformPoint(Vector3 p) => Quaternion.Inverse(rotation) * (p - position);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) _localRotation = _localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void Translate(Vector3 t, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? TransformDirection(t) : t;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) =>
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                t = t._children.FirstOrDefault(c => !c.gameObject._destroyed && c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    // Object.Instantiate: a deep copy of a GameObject (children and components). As in Unity, a game script's
    // public (or [SerializeField]) fields are copied and its other fields keep their initial values; references to
    // objects inside the copied hierarchy are pointed at their copies.
    static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject go) return CloneGameObject(go, position, rotation);
            if (original is Component c)
            {
                GameObject copy = CloneGameObject(c.gameObject, position, rotation);
                return copy._components[c.gameObject._components.IndexOf(c)];
            }
            return original;
        }

        static GameObject CloneGameObject(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Value is GameObject g) PlayerLoop.Register(g);
            if (copy.activeInHierarchy) PlayerLoop.WakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, false) { tag = original.tag, _active = original._active };
            map[original] = copy;
            foreach (Component c in original._components)
            {
                if (c._destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            copy.transform._parent = parent;
            parent?._children.Add(copy.transform);
            foreach (Transform child in original.transform._children)
                if (!child.gameObject._destroyed) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out FieldInfo[] result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly) continue;
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
                }
            }
            return _fields[type] = list.ToArray();
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array a = (Array)array.Clone();
                    for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                    return a;
                case IList list when value.GetType().IsGenericType:
                    IList l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) l.Add(CopyValue(item, map));
                    return l;
                default:
                    return value;
            }
        }
    }
}

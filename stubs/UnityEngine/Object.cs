// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour: a hierarchy of named objects
// with tags and active state, Unity's null meaning for destroyed objects, and Unity's messages called by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool Destroyed;

        public virtual string name { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => _id;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            if (obj)
                EngineLoop.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
                obj.DestroyNow();
        }

        internal virtual void DestroyNow() => Destroyed = true;

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
                go.transform.root.gameObject.KeepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All.Where(g => g.activeInHierarchy)
                .SelectMany(g => typeof(GameObject) == typeof(T) ? new Object[] { g } : g.Components.ToArray<Object>())
                .OfType<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent, false);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (original is ScriptableObject so)
            {
                var copySo = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Cloner.CopySerialized(so, copySo, new Dictionary<object, object>());
                copySo.name = so.name + "(Clone)";
                return copySo as T;
            }
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
                throw new ArgumentException("Instantiate: nothing to copy");
            var map = new Dictionary<object, object>();
            var copyGo = Cloner.CopyHierarchy(sourceGo, map);
            copyGo.name = sourceGo.name + "(Clone)";
            copyGo.transform.SetParent(parent, worldPositionStays);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c)
                    Cloner.CopySerialized(c, pair.Value, map);
            copyGo.Activate();
            return original is GameObject ? copyGo as T : map[original] as T;
        }
    }

    internal static class Cloner
    {
        public static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.ActiveSelfRaw = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocal(source.transform);
            foreach (var component in source.Components)
            {
                if (component is Transform)
                    continue;
                var c = copy.CreateComponent(component.GetType());
                if (component is Behaviour b)
                    ((Behaviour)c).EnabledRaw = b.enabled;
                map[component] = c;
            }
            foreach (Transform child in source.transform)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        public static void CopySerialized(object source, object target, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), map));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType:
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                        listCopy.Add(CopyValue(item, map));
                    return listCopy;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsSerializable || type.Assembly == typeof(Object).Assembly)
                return value;
            var copy = Activator.CreateInstance(type, true);
            CopySerialized(value, copy, map);
            return copy;
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized &&
                        (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        yield return f;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelfRaw = true;
        internal bool KeepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            var t = new RectTransform();
            t.Attach(this);
            Components.Add(t);
            All.Add(this);
        }

        public string tag { get; set; }

        public Transform transform => (Transform)Components[0];

        public GameObject gameObject => this;

        public bool activeSelf => ActiveSelfRaw;

        public bool activeInHierarchy => !Destroyed && ActiveSelfRaw && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (ActiveSelfRaw == value || Destroyed)
                return;
            bool wasActive = activeInHierarchy;
            ActiveSelfRaw = value;
            if (!wasActive && activeInHierarchy)
                Activate();
            else if (wasActive && !activeInHierarchy)
                Deactivate();
        }

        internal void Activate()
        {
            if (!activeInHierarchy || EngineLoop.LoadingScene)
                return;
            foreach (var c in Components.ToList())
                c.Wake();
            foreach (var child in transform.Children.ToList())
                child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var child in transform.Children.ToList())
                if (child.gameObject.ActiveSelfRaw)
                    child.gameObject.Deactivate();
            foreach (var c in Components.ToList())
                c.Sleep();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.Type) == null)
                    AddComponent(required.Type);
            var c = CreateComponent(type);
            Placeholders.Fill(c);
            if (activeInHierarchy && !EngineLoop.LoadingScene)
                c.Wake();
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            if (c is MonoBehaviour mb)
                EngineLoop.Behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            result.AddRange(go.Components.OfType<T>());
            foreach (var child in go.transform.Children)
                Collect(child.gameObject, includeInactive, result);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && !o))
                    return c;
            }
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag) => All.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => All.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal override void DestroyNow()
        {
            if (Destroyed)
                return;
            if (activeInHierarchy)
                Deactivate();
            foreach (var child in transform.Children.ToList())
                child.gameObject.DestroyNow();
            foreach (var c in Components.ToList())
                c.DestroyComponent(false);
            base.DestroyNow();
            transform.SetParent(null);
            All.Remove(this);
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;
        internal bool Awoken;

        internal void Attach(GameObject go) => _gameObject = go;

        public override string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public bool CompareTag(string t) => _gameObject.CompareTag(t);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        internal virtual void Wake()
        {
            if (Awoken)
                return;
            Awoken = true;
            Messages.Send(this, "Awake");
        }

        internal virtual void Sleep()
        {
        }

        internal override void DestroyNow()
        {
            if (!Destroyed)
                DestroyComponent(true);
        }

        internal void DestroyComponent(bool detach)
        {
            if (_gameObject.activeInHierarchy)
                Sleep();
            if (Awoken)
                Messages.Send(this, "OnDestroy");
            if (detach)
                _gameObject.Components.Remove(this);
            Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool EnabledRaw = true;
        private bool _onEnableSent;

        public bool enabled
        {
            get => EnabledRaw;
            set
            {
                if (EnabledRaw == value)
                    return;
                EnabledRaw = value;
                if (!Awoken || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    SendEnable();
                else
                    SendDisable();
            }
        }

        public bool isActiveAndEnabled => this && EnabledRaw && gameObject.activeInHierarchy;

        internal override void Wake()
        {
            base.Wake();
            if (EnabledRaw && this)
                SendEnable();
        }

        internal override void Sleep()
        {
            if (EnabledRaw)
                SendDisable();
        }

        private void SendEnable()
        {
            if (_onEnableSent)
                return;
            _onEnableSent = true;
            Messages.Send(this, "OnEnable");
        }

        private void SendDisable()
        {
            if (!_onEnableSent)
                return;
            _onEnableSent = false;
            Messages.Send(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            return EngineLoop.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => EngineLoop.Stop(routine);

        public void StopCoroutine(IEnumerator routine) => EngineLoop.Stop(this, routine);

        public void Invoke(string methodName, float time) => EngineLoop.Start(this, InvokeLater(methodName, time));

        private IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Messages.Send(this, methodName);
        }

        internal override void Sleep()
        {
            base.Sleep();
            EngineLoop.StopAll(this);
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out var method))
                return method;
            for (var t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return _cache[(type, name)] = method;
        }

        public static object Send(object target, string name)
        {
            var method = Find(target.GetType(), name);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    internal static class Placeholders
    {
        /// <summary>What a scene gives each new component: empty serialized lists and arrays, and for the scene's
        /// missing art a blank for each unassigned engine-typed field the inspector showed.</summary>
        public static void Fill(Component component)
        {
            var stubs = typeof(Object).Assembly;
            foreach (var field in Cloner.SerializedFields(component.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(component) == null && (type.IsArray || typeof(IList).IsAssignableFrom(type) && !type.IsAbstract))
                {
                    field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
                    continue;
                }
                if (!typeof(Object).IsAssignableFrom(type) || type.Assembly != stubs || type.IsAbstract ||
                    field.IsDefined(typeof(HideInInspector), true) ||
                    typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset) || field.GetValue(component) is Object)
                    continue;
                object value;
                if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                {
                    var go = new GameObject(field.Name);
                    go.transform.SetParent(component.transform, false);
                    value = type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.AddComponent(type);
                }
                else
                {
                    value = Activator.CreateInstance(type, true);
                    ((Object)value).name = field.Name;
                }
                field.SetValue(component, value);
            }
        }
    }
}

// Stand-in for the Unity engine: GameObject with its components, activation and the scene loader's wiring of references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool asset;
        readonly Transform transformValue;

        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            objName = name;
            transformValue = new Transform { gameObject = this };
            components.Add(transformValue);
            Host.objects.Add(this);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transformValue.parent is null || transformValue.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsAsset
        {
            get { return asset || (!(transformValue.parent is null) && transformValue.parent.gameObject.IsAsset); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) Activate(value);
        }

        /// <summary>Runs Awake/OnEnable (or OnDisable) down the subtree whose hierarchy state just changed.</summary>
        internal void Activate(bool active)
        {
            if (IsAsset || destroyed) return;
            if (active && !activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is Behaviour b) { if (active) b.Wake(); else b.Sleep(); }
            foreach (var child in transformValue.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.Activate(active);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = GetComponentsInChildren<T>(includeInactive);
            return list.Length > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            foreach (var child in transformValue.children)
                child.gameObject.Collect(found, includeInactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return AddComponent(type, 0); }

        Component AddComponent(Type type, int depth)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Register(c);
            Wire(c, depth);
            if (c is Behaviour b && activeInHierarchy && !IsAsset) b.Wake();
            return c;
        }

        /// <summary>
        /// The scene loader's part: an empty serialized reference gets an object of its type, as a scene
        /// whose every reference is set; a type that an ancestor holds points at that ancestor.
        /// </summary>
        static void Wire(Component c, int depth)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsDefined(typeof(SerializeField), true)
                        || (f.IsPublic && !f.IsDefined(typeof(HideInInspector), true) && !f.IsNotSerialized);
                    if (!serialized || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject) && depth < 8)
                        f.SetValue(c, c.gameObject.NewChild(f.Name).gameObject);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && depth < 8)
                    {
                        Component held = null;
                        if (typeof(MonoBehaviour).IsAssignableFrom(ft))
                            for (Transform p = c.transform; !(p is null) && held is null; p = p.parent)
                                held = p.gameObject.GetComponent(ft);
                        if (held is null)
                        {
                            GameObject child = c.gameObject.NewChild(f.Name);
                            held = ft == typeof(Transform) ? child.transform : child.AddComponent(ft, depth + 1);
                        }
                        f.SetValue(c, held);
                    }
                }
            }
        }

        GameObject NewChild(string childName)
        {
            var child = new GameObject(childName);
            child.transform.SetParent(transformValue, false);
            return child;
        }

        internal void DestroyNow(bool callbacks)
        {
            if (destroyed) return;
            if (callbacks && activeInHierarchy && !IsAsset)
                foreach (var c in components.ToArray())
                    if (c is Behaviour b) b.Sleep();
            foreach (var child in transformValue.children.ToArray())
                child.gameObject.DestroyNow(callbacks);
            foreach (var c in components.ToArray())
            {
                if (callbacks && c is MonoBehaviour mb && mb.awoken && !IsAsset) mb.SendMessageNow("OnDestroy");
                c.destroyed = true;
            }
            destroyed = true;
            if (!(transformValue.parent is null)) transformValue.parent.children.Remove(transformValue);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        internal void DestroyComponent(bool callbacks)
        {
            // Any component can be destroyed here, Transform included, whereas Unity refuses to
            // destroy a Transform.
            if (destroyed) return;
            if (callbacks && this is Behaviour b && !gameObject.IsAsset)
            {
                b.Sleep();
                if (b is MonoBehaviour mb && mb.awoken) mb.SendMessageNow("OnDestroy");
            }
            destroyed = true;
            gameObject.components.Remove(this);
        }
    }
}

// Stand-in for the Unity engine (UnityEngine.Object): names, Instantiate and Destroy with Unity's null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string objName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c && !(c.gameObject is null) ? c.gameObject.objName : objName; }
            set { if (this is Component c && !(c.gameObject is null)) c.gameObject.objName = value; else objName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null, false, Vector3.zero);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false, Vector3.zero);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored here, unlike Unity, which applies it to the clone;
            // only the position is set.
            return Instantiate(original, null, true, position);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            // Rotation is dropped here as well, where Unity applies it.
            return Instantiate(original, parent, true, position);
        }

        static T Instantiate<T>(T original, Transform parent, bool setPosition, Vector3 position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null) throw new ArgumentException("Instantiate needs a GameObject or Component");
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
            clone.objName = source.objName + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            if (setPosition) clone.transform.position = position;
            clone.Activate(true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.objName) { layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            foreach (var comp in src.components)
            {
                if (comp is Transform) continue;
                // The copy takes every field of the original, non-serialized private ones too,
                // whereas Unity's Instantiate copies only serialized fields and leaves the rest at
                // their defaults.
                var copy = (Component)comp.MemberwiseClone();
                copy.gameObject = go;
                copy.destroyed = false;
                if (copy is Behaviour b) b.ResetLifecycle();
                go.components.Add(copy);
                Host.Register(copy);
                map[comp] = copy;
            }
            foreach (var child in src.transform.children.ToArray())
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                    else if (v is IList list && f.FieldType.IsGenericType)
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var item in list)
                            copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        public static void Destroy(Object obj)
        {
            if (obj is null) return;
            Host.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go) go.DestroyNow(true);
            else if (obj is Component c) c.DestroyComponent(true);
            else if (!(obj is null)) obj.destroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Host.components)
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) return t;
            return null;
        }
    }
}

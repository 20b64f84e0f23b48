// Stand-in for UnityEngine.Object: names, "destroyed equals null", Instantiate (deep clone with Unity's field rules), Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_PendingDestroy;

        public string name
        {
            get
            {
                var c = this as Component;
                return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name;
            }
            set
            {
                var c = this as Component;
                if (c != null && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (ReferenceEquals(o, null) && other != null) return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var c = target as Component;
            var g = c != null ? c.gameObject : target as GameObject;
            // The topmost root is marked even when target sits under a parent, whereas Unity
            // applies DontDestroyOnLoad only to root objects and otherwise just logs a warning.
            if (!IsNull(g)) g.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var g in Engine.objects)
            {
                if (g.m_Destroyed || !g.m_ActiveInHierarchy) continue;
                var gt = (Object)g as T;
                if (gt != null) list.Add(gt);
                foreach (var c in g.components)
                {
                    var t = c as T;
                    if (t != null && !c.m_Destroyed) list.Add(t);
                }
            }
            return list.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true);
        }

        // Components get Awake/OnEnable only once the whole clone is built, its fields copied and it is parented.
        static Object Clone(Object original, Transform parent, bool useParent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = original as GameObject;
            var comp = original as Component;
            if (ReferenceEquals(go, null) && ReferenceEquals(comp, null))
            {
                var copy = (Object)Serialization.Create(original.GetType());
                CopyFields(original, copy, map);
                copy.m_Name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    Engine.Send(copy, "Awake");
                    Engine.Send(copy, "OnEnable");
                }
                return copy;
            }
            if (ReferenceEquals(go, null)) go = comp.gameObject;
            var sources = new List<Object>();
            Engine.BeginDefer();
            try
            {
                var root = CloneTree(go, null, map, sources);
                foreach (var src in sources) CopyFields(src, map[src], map);
                root.m_Name = go.m_Name + "(Clone)";
                Transform st = go.transform, rt = root.transform;
                if (useParent) rt.SetParent(parent, false);
                else if (!ReferenceEquals(st.m_Parent, null))
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                }
                return (Object)map[original];
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Object> sources)
        {
            var dst = new GameObject(src.m_Name);
            dst.layer = src.layer;
            dst.tag = src.tag;
            if (src.transform.GetType() != typeof(Transform)) dst.AddComponent(src.transform.GetType());
            map[src] = dst;
            map[src.transform] = dst.transform;
            sources.Add(src.transform);
            if (!ReferenceEquals(parent, null)) dst.transform.SetParent(parent, false);
            if (!src.activeSelf) dst.SetActive(false);
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform) continue;
                map[c] = dst.AddComponent(c.GetType());
                sources.Add(c);
            }
            foreach (var child in src.transform.m_Children.ToArray())
                CloneTree(child.gameObject, dst.transform, map, sources);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Serialization.CloneFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        // Deep copy of arrays, List<T>, [Serializable] values and (stand-in fields only) dictionaries and stand-in classes; references into the cloned hierarchy are remapped.
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            var d = v as Delegate;
            // Unity's clones get no copy of plain delegate fields, but a delegate reaching here is
            // kept. Any target inside the copied hierarchy is swapped for its clone, so a handler
            // bound to the original's component then calls the clone's component.
            if (d != null) return Rebind(d, map);
            var a = v as Array;
            if (a != null)
            {
                var c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var c = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var x in src) c.Add(CopyValue(x, map));
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var c = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) c.Add(e.Key, CopyValue(e.Value, map));
                return c;
            }
            bool stub = Serialization.IsStubType(t);
            if (stub && t.IsValueType) return v;
            if (!(stub ? !t.IsAbstract : Serialization.IsSerializableClass(t))) return v;
            var copy = Serialization.Create(t);
            CopyFields(v, copy, map);
            return copy;
        }

        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            var list = d.GetInvocationList();
            if (list.Length > 1)
            {
                Delegate r = null;
                foreach (var x in list) r = Delegate.Combine(r, Rebind(x, map));
                return r;
            }
            object target;
            if (d.Target is Object && map.TryGetValue(d.Target, out target))
                return Delegate.CreateDelegate(d.GetType(), target, d.Method);
            return d;
        }
    }
}

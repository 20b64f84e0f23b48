// Stand-in for UnityEngine.GameObject: components, layer, tag, active self / in hierarchy (with the lifecycle messages), SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_ActiveInHierarchy = true;
        [NonSerialized] internal bool m_DontDestroy;
        [NonSerialized] internal bool m_AssetRoot;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            Engine.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy { get { return m_ActiveInHierarchy; } }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            UpdateActive();
        }

        // Recomputes activeInHierarchy for this subtree, then sends Awake/OnEnable or OnDisable to what changed.
        internal void UpdateActive()
        {
            var changed = new List<GameObject>();
            Refresh(this, changed);
            foreach (var g in changed)
            {
                foreach (var c in g.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null)) continue;
                    if (g.m_ActiveInHierarchy) Engine.Activate(mb);
                    else Engine.Deactivate(mb);
                }
            }
        }

        static void Refresh(GameObject g, List<GameObject> changed)
        {
            var p = g.m_Transform.m_Parent;
            bool now = g.m_ActiveSelf && !g.m_Destroyed && (ReferenceEquals(p, null) ? !g.m_AssetRoot : p.m_GameObject.m_ActiveInHierarchy);
            if (now == g.m_ActiveInHierarchy) return;
            g.m_ActiveInHierarchy = now;
            changed.Add(g);
            foreach (var child in g.m_Transform.m_Children) Refresh(child.m_GameObject, changed);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Serialization.FillNulls(c);
            c.m_GameObject = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                Engine.behaviours.Add(mb);
                if (m_ActiveInHierarchy) Engine.Activate(mb);
            }
            return c;
        }

        // A RectTransform takes the place of the plain Transform (UI objects).
        Transform ReplaceTransform(Type type)
        {
            var old = m_Transform;
            if (old.GetType() == type) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = this;
            t.m_LocalPosition = old.m_LocalPosition;
            t.m_LocalRotation = old.m_LocalRotation;
            t.m_LocalScale = old.m_LocalScale;
            t.m_Parent = old.m_Parent;
            if (!ReferenceEquals(t.m_Parent, null))
            {
                var siblings = t.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = t;
            }
            t.m_Children.AddRange(old.m_Children);
            foreach (var child in t.m_Children) child.m_Parent = t;
            old.m_Children.Clear();
            old.m_Destroyed = true;
            components[0] = t;
            m_Transform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
                if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (!includeInactive)
                for (var p = m_Transform.m_Parent; !ReferenceEquals(p, null); p = p.m_Parent)
                    if (!p.m_GameObject.m_ActiveSelf) return list.ToArray();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list, bool includeInactive)
        {
            if (!includeInactive && !g.m_ActiveSelf) return;
            foreach (var c in g.components)
                if (c is T) list.Add((T)(object)c);
            foreach (var child in g.m_Transform.m_Children) Collect(child.m_GameObject, list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
            {
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        // Calls the named method on every MonoBehaviour of this object (no error when none has it); not sent to inactive objects.
        public void SendMessage(string methodName, object value = null)
        {
            if (!m_ActiveInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed) Engine.Send(c, methodName, value, value != null);
        }
    }
}

// Stand-in for UnityEngine's Behaviour, MonoBehaviour (lifecycle state, coroutines) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // OnEnable/OnDisable follow a change while the object is active.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (!ReferenceEquals(mb, null)) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.m_ActiveInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_EnableSent;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // Runs the routine at once up to its first yield; fails (null) on an inactive object as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_GameObject.m_ActiveInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_Coroutines.ToArray())
                if (co.routine == routine) co.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillNulls(so);
            Engine.scriptables.Add(so);
            Engine.Send(so, "Awake");
            Engine.Send(so, "OnEnable");
            return so;
        }
    }
}

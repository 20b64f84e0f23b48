// Not part of Unity: the frame loop and object registry that Unity's player runs (message dispatch by name, lifecycle, deferred destroy).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static int deferDepth;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // Raised each frame after Update: per-frame work of other stand-ins (tweens, animators).
        public static event Action Frame;

        // Implemented by the physics stand-in.
        static partial void PhysicsStep();

        // An asset GameObject outside any scene: it and everything parented under it get no messages and survive scene loads.
        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name);
            g.m_AssetRoot = true;
            g.UpdateActive();
            return g;
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            Time.Advance();
            Input.NextFrame();
            SceneManager.LoadPending();
            for (int i = 0; i < behaviours.Count; i++)
            {
                var mb = behaviours[i];
                if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.m_ActiveInHierarchy)
                {
                    mb.m_Started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate, the physics step and fixed-step coroutines run exactly once per Step,
            // whereas Unity runs them zero or more times a frame depending on the fixed timestep.
            SendToRunning("FixedUpdate");
            PhysicsStep();
            RunCoroutines(true);
            SendToRunning("Update");
            if (Frame != null)
            {
                try { Frame(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            RunCoroutines(false);
            SendToRunning("LateUpdate");
            // OnGUI is sent once per Step, whereas Unity may call it several times a frame, once
            // per GUI event.
            SendToRunning("OnGUI");
            for (int i = 0; i < toDestroy.Count; i++) DestroyNow(toDestroy[i]);
            toDestroy.Clear();
            Cleanup();
        }

        // Destroys every scene object (DontDestroyOnLoad ones too) and every ScriptableObject made since, as quitting the app does,
        // and resets time and input; prefabs, resource paths and scene builders stay.
        public static void Reset()
        {
            DestroyScene(true);
            foreach (var so in scriptables) so.m_Destroyed = true;
            scriptables.Clear();
            toDestroy.Clear();
            deferred.Clear();
            deferDepth = 0;
            coroutines.Clear();
            SceneManager.ResetState();
            Time.Reset();
            Input.Reset();
            Application.quitRequested = false;
        }

        // Sends a message (e.g. OnApplicationFocus, OnApplicationPause) to every awake behaviour of active objects.
        public static void SendToAll(string methodName, object value = null)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = behaviours[i];
                if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.m_ActiveInHierarchy) Send(mb, methodName, value, value != null);
            }
        }

        static void SendToRunning(string message)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = behaviours[i];
                if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.m_ActiveInHierarchy) Send(mb, message);
            }
        }

        static void Cleanup()
        {
            objects.RemoveAll(g => g.m_Destroyed);
            behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void DestroyScene(bool all)
        {
            foreach (var g in objects.ToArray())
                if (!g.m_Destroyed && ReferenceEquals(g.m_Transform.m_Parent, null) && !g.m_AssetRoot && (all || !g.m_DontDestroy))
                    DestroyNow(g);
            Cleanup();
        }

        // Awake/OnEnable wait while a scene builder or Instantiate runs, then follow in the order the components were added.
        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var mb in list) Activate(mb);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (deferDepth > 0)
            {
                deferred.Add(mb);
                return;
            }
            if (mb.m_Destroyed || !mb.m_GameObject.m_ActiveInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
                if (mb.m_Destroyed || !mb.m_GameObject.m_ActiveInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnableSent)
            {
                mb.m_EnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Send(mb, "OnDisable");
            }
            StopCoroutines(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (ReferenceEquals(mb.m_GameObject, null) || !mb.m_GameObject.m_ActiveInHierarchy) return;
            if (mb.m_Enabled) Activate(mb);
            else if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj) || obj.m_PendingDestroy) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            obj.m_PendingDestroy = true;
            toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            var g = obj as GameObject;
            if (!ReferenceEquals(g, null))
            {
                var all = new List<GameObject>();
                Subtree(g, all);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour) Deactivate((MonoBehaviour)c);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Send(c, "OnDestroy");
                foreach (var x in all)
                {
                    foreach (var c in x.components) c.m_Destroyed = true;
                    x.m_Destroyed = true;
                    x.m_ActiveInHierarchy = false;
                }
                var p = g.m_Transform.m_Parent;
                if (!ReferenceEquals(p, null)) p.m_Children.Remove(g.m_Transform);
                return;
            }
            var mb = obj as MonoBehaviour;
            if (!ReferenceEquals(mb, null))
            {
                Deactivate(mb);
                if (mb.m_Awoken) Send(mb, "OnDestroy");
            }
            else if (obj is ScriptableObject)
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
            }
            var comp = obj as Component;
            if (!ReferenceEquals(comp, null)) comp.m_GameObject.components.Remove(comp);
            obj.m_Destroyed = true;
        }

        static void Subtree(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var child in g.m_Transform.m_Children) Subtree(child.m_GameObject, all);
        }

        internal static void Send(Object target, string name)
        {
            Send(target, name, null, false);
        }

        // Calls the method of that name found on the most derived type (base-class private ones included); exceptions are logged.
        internal static void Send(Object target, string name, object arg, bool hasArg)
        {
            var m = FindMessage(target.GetType(), name, hasArg);
            if (m == null) return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target);
            }
        }

        static MethodInfo FindMessage(Type type, string name, bool hasArg)
        {
            Dictionary<string, MethodInfo> table;
            if (!messages.TryGetValue(type, out table)) messages[type] = table = new Dictionary<string, MethodInfo>();
            string key = hasArg ? name + "/1" : name;
            MethodInfo found;
            if (table.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero = m;
                    else if (n == 1) one = m;
                }
                found = hasArg ? (one ?? zero) : (zero ?? one);
            }
            table[key] = found;
            return found;
        }
    }
}

// Stands in for UnityEngine.Animator: keeps its parameters and sends the animation events that the host registers per trigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // An animation event of the clip that a trigger starts (registered by the host, since clips are art).
        [Serializable]
        class TriggerEvent
        {
            public string trigger;
            public string eventName;
            public float time;
            public float loopLength;
        }

        static readonly List<Animator> running = new List<Animator>();
        static bool hooked;

        public float speed = 1f;
        List<TriggerEvent> events = new List<TriggerEvent>();

        [NonSerialized] Dictionary<int, bool> bools;
        [NonSerialized] HashSet<int> triggers;
        [NonSerialized] string state;        // trigger whose clip is playing (one with events)
        [NonSerialized] bool stateStarted;
        [NonSerialized] float stateTime;
        [NonSerialized] string queued;       // trigger waiting for a one-shot clip to finish

        // Deterministic 32-bit FNV-1a hash of the name.
        public static int StringToHash(string name)
        {
            uint hash = 2166136261u;
            foreach (char c in name)
            {
                hash ^= c;
                hash *= 16777619u;
            }
            return (int)hash;
        }

        // Not Unity API. After SetTrigger(trigger), eventName is sent to this GameObject once the clip
        // has played `time` seconds (0: the next frame), as the clip's event would. With loopLength > 0
        // the clip loops and the event repeats every loopLength seconds until another trigger is set.
        // A one-shot clip plays to its last event; a trigger set meanwhile starts when it ends.
        public void AddTriggerEvent(string trigger, string eventName, float time = 0f, float loopLength = 0f)
        {
            events.Add(new TriggerEvent { trigger = trigger, eventName = eventName, time = time, loopLength = loopLength });
        }

        public void SetTrigger(int id)
        {
            Triggers.Add(id);
            string name = NameWithEvents(id);
            if (state != null && name == state && !stateStarted)
                return;
            if (state != null && !StateLoops())
                queued = name;
            else
                StartState(name);
        }

        public void ResetTrigger(int id)
        {
            Triggers.Remove(id);
            if (state != null && !stateStarted && StringToHash(state) == id)
                StartState(null);
            if (queued != null && StringToHash(queued) == id)
                queued = null;
        }

        public void SetBool(int id, bool value) { Bools[id] = value; }

        Dictionary<int, bool> Bools { get { if (bools == null) bools = new Dictionary<int, bool>(); return bools; } }
        HashSet<int> Triggers { get { if (triggers == null) triggers = new HashSet<int>(); return triggers; } }

        // The trigger's name if some event is registered for it, else null.
        string NameWithEvents(int id)
        {
            foreach (TriggerEvent e in events)
            {
                if (StringToHash(e.trigger) == id)
                    return e.trigger;
            }
            return null;
        }

        bool StateLoops()
        {
            foreach (TriggerEvent e in events)
            {
                if (e.trigger == state && e.loopLength > 0f)
                    return true;
            }
            return false;
        }

        void StartState(string name)
        {
            state = name;
            stateStarted = false;
            stateTime = 0f;
            queued = null;
            if (name == null)
                return;
            if (!running.Contains(this))
                running.Add(this);
            if (!hooked)
            {
                hooked = true;
                Engine.Frame += OnFrame;
            }
        }

        static void OnFrame()
        {
            foreach (Animator animator in running.ToArray())
            {
                if (animator == null || !animator.isActiveAndEnabled)
                {
                    if ((object)animator != null)
                        animator.StartState(null);
                }
                else if (animator.state != null && animator.speed > 0f)
                {
                    animator.Advance(Time.deltaTime * animator.speed);
                }
            }
            running.RemoveAll(a => (object)a == null || a.state == null);
        }

        // Moves the clip on by dt, then sends the events whose time was passed.
        void Advance(float dt)
        {
            float from = stateTime;
            if (!stateStarted)
            {
                // The transition happens now and uses up the trigger.
                stateStarted = true;
                from = -1f;
                stateTime = 0f;
                Triggers.Remove(StringToHash(state));
            }
            else
            {
                stateTime += dt;
            }

            List<string> due = new List<string>();
            bool loops = false;
            float last = 0f;
            foreach (TriggerEvent e in events)
            {
                if (e.trigger != state)
                    continue;
                if (e.loopLength > 0f)
                {
                    loops = true;
                    int k = Math.Max(0, (int)Math.Floor((from - e.time) / e.loopLength) + 1);
                    for (; e.time + k * e.loopLength <= stateTime; k++)
                        due.Add(e.eventName);
                }
                else
                {
                    last = Math.Max(last, e.time);
                    if (e.time > from && e.time <= stateTime)
                        due.Add(e.eventName);
                }
            }
            if (!loops && stateTime >= last)
            {
                string next = queued != null && Triggers.Contains(StringToHash(queued)) ? queued : null;
                StartState(next);
            }

            foreach (string eventName in due)
            {
                if (this == null || !isActiveAndEnabled)
                    return;
                gameObject.SendMessage(eventName, null);
            }
        }
    }
}

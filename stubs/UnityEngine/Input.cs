// Stand-in for UnityEngine.Input (keys, mouse buttons, axes, one touch) driven by what the host or a test holds for the next frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        B = 98,
        C = 99,
        X = 120,
        RightControl = 305,
        LeftControl = 306,
        LeftShift = 304,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Buttons held for a number of frames: down on the first held frame, up on the frame after the last.
        class Held
        {
            readonly Dictionary<int, int> left = new Dictionary<int, int>();
            HashSet<int> now = new HashSet<int>(), before = new HashSet<int>();

            public void Hold(int id, int frames) { left[id] = frames; }
            public bool Get(int id) { return now.Contains(id); }
            public bool Down(int id) { return now.Contains(id) && !before.Contains(id); }
            public bool Up(int id) { return before.Contains(id) && !now.Contains(id); }

            public void Next()
            {
                var t = before;
                before = now;
                now = t;
                now.Clear();
                foreach (var id in new List<int>(left.Keys))
                {
                    if (left[id] <= 0) { left.Remove(id); continue; }
                    now.Add(id);
                    left[id]--;
                }
            }

            public void Clear()
            {
                left.Clear();
                now.Clear();
                before.Clear();
            }
        }

        static readonly Held keys = new Held();
        static readonly Held buttons = new Held();
        static readonly Dictionary<string, KeyValuePair<float, int>> axisHeld = new Dictionary<string, KeyValuePair<float, int>>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector2 touchPosition, touchStep;
        static int touchFrames, touchLeft;
        static Touch touch;
        static bool touching;

        public static bool GetKey(KeyCode key) { return keys.Get((int)key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Down((int)key); }
        public static bool GetMouseButton(int button) { return buttons.Get(button); }
        public static bool GetMouseButtonUp(int button) { return buttons.Up(button); }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static int touchCount { get { return touching ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (!touching || index != 0) throw new ArgumentException("Index out of bounds.");
            return touch;
        }

        // Not Unity: the key is held for the next frames Engine.Step runs.
        public static void HoldKey(KeyCode key, int frames)
        {
            keys.Hold((int)key, frames);
        }

        // Not Unity: e.g. "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Mouse ScrollWheel".
        public static void SetAxis(string axis, float value, int frames)
        {
            axisHeld[axis] = new KeyValuePair<float, int>(value, frames);
        }

        // Not Unity: one finger (id 0): Began on the first frame, Stationary while held, Ended on the last (at least 2 frames).
        public static void HoldTouch(Vector2 position, int frames)
        {
            touchPosition = position;
            touchStep = Vector2.zero;
            touchFrames = touchLeft = Math.Max(frames, 2);
        }

        // Not Unity: a one-finger drag: Began at start, Moved by an equal step each of moveFrames frames until delta is covered, then Ended.
        public static void DragTouch(Vector2 start, Vector2 delta, int moveFrames)
        {
            moveFrames = Math.Max(moveFrames, 1);
            touchPosition = start;
            touchStep = delta * (1f / moveFrames);
            touchFrames = touchLeft = moveFrames + 2;
        }

        internal static void NextFrame()
        {
            keys.Next();
            buttons.Next();
            axes.Clear();
            foreach (var name in new List<string>(axisHeld.Keys))
            {
                var held = axisHeld[name];
                if (held.Value <= 0) { axisHeld.Remove(name); continue; }
                axes[name] = held.Key;
                axisHeld[name] = new KeyValuePair<float, int>(held.Key, held.Value - 1);
            }
            touching = touchLeft > 0;
            if (!touching) return;
            var phase = touchLeft == touchFrames ? TouchPhase.Began : touchLeft == 1 ? TouchPhase.Ended : touchStep == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
            var step = phase == TouchPhase.Moved ? touchStep : Vector2.zero;
            touchPosition += step;
            touch = new Touch { fingerId = 0, position = touchPosition, deltaPosition = step, deltaTime = Time.deltaTime, phase = phase };
            touchLeft--;
        }

        internal static void Reset()
        {
            keys.Clear();
            buttons.Clear();
            axisHeld.Clear();
            axes.Clear();
            touchLeft = 0;
            touching = false;
        }
    }
}

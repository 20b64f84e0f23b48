/*
 * Turns raw touches into per-frame gestures: a finger that drags past a DPI-scaled threshold
 * yields lastTouchDelta, one that stays still longer than holdDelay sets isHold, and one lifted
 * without moving or holding sets isTap for a single frame. Init must run before Update because it
 * builds the per-finger dictionary and the pixel threshold; Update then runs once per frame and
 * dispatches each touch by phase to a handler. Touches that begin over an active object in
 * uiObjectsToIgnore are never recorded, so their later phases are ignored too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix.Mobile
{
    [System.Serializable]
    public class CTouchController
    {
        [SerializeField, Tooltip( "HUD objekty v hre, ktore sa budu pri touch inpute ignorovat" )]
        private RectTransform[] uiObjectsToIgnore;

        private Dictionary<int, TouchInfo> touchData;
        /// <summary>
        /// Threshold in pixels, derived in Init from minimumTouchMovement and the screen DPI.
        /// </summary>
        private float minimumTouchMovementPx;


        [SerializeField, Tooltip( "Po akom case sa zaregistruje drzanie prsta na mieste" )]
        private float holdDelay = 1f;

        [SerializeField, Tooltip( "Minimalny touch delta na rotaciu hraca" )]
        private float minimumTouchMovement = 1f;

        /// <summary>
        /// True only for the Update call after a tap ends; the next Update clears it first.
        /// </summary>
        public bool isTap { get; private set; }
        /// <summary>
        /// Shared by all fingers: while it is set, no hold checks run, and ending any tracked
        /// finger clears it.
        /// </summary>
        public bool isHold { get; private set; }
        public bool isAnyTouch { get; private set; }


        public Vector2 lastTouchPosition { get; private set; }
        /// <summary>
        /// Cleared at the start of each Update, so it is non-zero only in frames where a tracked
        /// finger moved past the threshold.
        /// </summary>
        public Vector2 lastTouchDelta { get; private set; }

        private readonly Vector2 zeroVector = Vector2.zero;

        public void Init()
        {
            float dpi = Screen.dpi;
            // Screen.dpi can report 0 when unknown, and any value outside 25–1000 falls back to a
            // scale of 1.5; otherwise e.g. 440 dpi gives 4.4, so the default minimum of 1 becomes
            // 4.4 px.
            float dpiScale = dpi < 25f || dpi > 1000f ? 1.5f : dpi * 0.01f;
            minimumTouchMovementPx = minimumTouchMovement * dpiScale;

            touchData = new Dictionary<int, TouchInfo>();
        }

        public void Reset()
        {
            isTap = false;
            isHold = false;
            lastTouchDelta = Vector2.zero;
            lastTouchPosition = Vector2.zero;
        }

        public void Update()
        {
            if(isTap)
            {
                isTap = false;
            }

            // With several fingers moving in one frame, the last one processed sets the delta.
            lastTouchDelta = zeroVector;
            int touchCount = Input.touchCount;
            for(int i = 0; i < touchCount; i++)
            {
                var touch = Input.GetTouch( i );
                switch(touch.phase)
                {
                case TouchPhase.Began:
                    HandleBegin( ref touch );
                    break;

                case TouchPhase.Moved:
                    HandleMoved( ref touch );
                    break;

                case TouchPhase.Stationary:
                    HandleStationary( ref touch );
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    HandleEnd( ref touch );
                    break;
                }
            }
        }

        //START: Jednotlivé handlery pre touch inputy.
        private void HandleBegin(ref Touch touch)
        {
            if(IntersectsWithUI( touch.position ))
            {
                return;
            }
            // Assigning by index overwrites any entry left over for a reused fingerId.
            touchData[touch.fingerId] = new TouchInfo { startTime = Time.time, startPos = touch.position };
            lastTouchPosition = touch.position;
            isAnyTouch = true;
        }

        private void HandleMoved(ref Touch touch)
        {
            if(!touchData.TryGetValue( touch.fingerId, out var info ))
            {
                return;
            }

            // Distance is measured from the start position rather than the last frame, so after
            // crossing the threshold every move frame gives a delta, while smaller drifts go to
            // the stationary handler and can still become a hold.
            if(Vector2.Distance( info.startPos, touch.position ) > minimumTouchMovementPx)
            {
                info.hasMoved = true;
                // TouchInfo is a struct, so the changed copy has to be written back for hasMoved
                // to persist.
                touchData[touch.fingerId] = info;

                var movement = new Vector2();
                if(touch.deltaTime > 0.001f)
                {
                    // This normalizes movement strength based on deltatime.
                    // Time.deltaTime is used as the numerator as it doesn't fluctuate
                    // with lag swings like touch.deltaTime does, which would otherwise
                    // lead to occasional massive turns.
                    const float baseMovementScale = 10f;
                    // e.g. Time.deltaTime 0.016 over touch.deltaTime 0.016 gives 1/10 = 0.1, and
                    // over 0.0016 gives 1.0; the result is kept within 0.1–10.
                    float touchTimeBasedMovementScale = Mathf.Clamp( Time.deltaTime / touch.deltaTime / baseMovementScale, 0.1f, baseMovementScale );
                    movement.x = touch.deltaPosition.y * touchTimeBasedMovementScale;
                    movement.y = touch.deltaPosition.x * touchTimeBasedMovementScale;
                }
                else
                {
                    // When the touch reports almost no elapsed time, the mouse axes are used
                    // instead and the result sits 75% of the way toward the previous delta.
                    movement.y = CrossPlatformInputManager.GetAxis( "Mouse X" );
                    movement.x = CrossPlatformInputManager.GetAxis( "Mouse Y" );
                    movement = Vector2.Lerp( movement, lastTouchDelta, 0.75f );
                }
                lastTouchDelta = movement;
                lastTouchPosition = touch.position;
            }
            else
            {
                HandleStationary( ref touch );
            }
        }

        private void HandleStationary(ref Touch touch)
        {
            if(isHold || !touchData.TryGetValue( touch.fingerId, out var info ))
            {
                return;
            }

            lastTouchPosition = touch.position;

            // A hold fires once a finger that never crossed the threshold has been down longer
            // than holdDelay (1 s by default); resetting startPos makes later movement count from
            // where the hold began.
            if(!info.hasMoved && Time.time - info.startTime > holdDelay)
            {
                isHold = true;
                info.startPos = touch.position;
                touchData[touch.fingerId] = info;
            }
        }

        private void HandleEnd(ref Touch touch)
        {
            if(!touchData.TryGetValue( touch.fingerId, out var info ))
            {
                return;
            }

            // Only a touch that neither moved past the threshold nor became a hold counts as a
            // tap, and because isHold is shared, an active hold on any finger blocks taps.
            if(!isHold && !info.hasMoved)
            {
                isTap = true;
                lastTouchPosition = touch.position;
            }

            isHold = false;
            touchData.Remove( touch.fingerId );
            // isAnyTouch stays true while any other tracked finger remains.
            isAnyTouch = touchData.Count > 0;
        }
        //END: Jednotlivé handlery pre touch inputy.

        /// <summary>
        /// Rieši či sa naším fingero zrazil s nejakým UI objektom v hre.
        /// </summary>
        /// <param name="pPosition">Screen pozícia, napr. Input.GetTouch( i )</param>
        /// <returns></returns>
        private bool IntersectsWithUI(Vector2 pPosition)
        {
            // An object counts only while its GameObject is active in the hierarchy, and the first
            // one that contains the point returns true.
            for(int j = 0; j < uiObjectsToIgnore.Length; ++j)
            {
                if(uiObjectsToIgnore[j].gameObject.activeInHierarchy)
                {
                    if(RectTransformUtility.RectangleContainsScreenPoint( uiObjectsToIgnore[j], pPosition ))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Klasa pre touchInfo -> Objekt ako je delta position a aktualny čas pre vypočítanie deltaTime.
        /// </summary>
        private struct TouchInfo
        {
            /// <summary>
            /// Time.time when the finger began, compared against holdDelay.
            /// </summary>
            public float startTime;
            /// <summary>
            /// Where the finger began, moved to the hold point once a hold fires; the movement
            /// threshold is measured from here.
            /// </summary>
            public Vector2 startPos;
            /// <summary>
            /// Set once the finger crosses the threshold and never cleared for that finger, which
            /// rules out both a tap and a hold.
            /// </summary>
            public bool hasMoved;
        }
    }
}

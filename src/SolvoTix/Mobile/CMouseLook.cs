/*
 * Turns touch drag deltas from a CTouchController into first-person look rotation: Init must run
 * first with the character and camera transforms, then LookRotation once per frame. Each call
 * scales the delta by sensitivity over the screen size in hundreds of pixels, can blend it with
 * the previous frame's value, adds shake from a CPainHUD when one was given, yaws the character
 * and pitches the camera, then clamps pitch between MinimumX and MaximumX. Cursor locking follows
 * lockCursor, and a key unlocks the cursor and pauses rotation until the left mouse button is
 * released.
 */
using System;
using UnityEngine;

namespace SolvoTix.Mobile
{
    [Serializable]
    public class CMouseLook
    {
        public float XSensitivity = 50f;
        public float YSensitivity = 50f;
        [SerializeField]
        private bool clampVerticalRotation = true;

        [SerializeField]
        [Range(0f, 0.5f)]
        private float smoothFactor;

        //To je kvôli simulácii touchu v editore
        public bool simulateTouch;

        public float MinimumX = -90F;
        public float MaximumX = 90F;
        public bool lockCursor = true;

        [SerializeField]
        public KeyCode keyToUnlockCursor = KeyCode.LeftShift;
        private bool m_cursorIsLocked = true;

        private bool rotationEnabled = true;

        private Resolution m_ScreenResolution;

        private Transform character;
        private Transform camera;

        private Vector2 camRotation;
        /// <summary>
        /// Previous frame's scaled rotation, kept only while smoothFactor is above zero (see
        /// UpdateSmooth).
        /// </summary>
        private Vector2 lastCamRotation;

        private CPainHUD painHud;
        private CTouchController touchController;

        public void Init(Transform pCharacter, Transform pCamera, CTouchController pTouchController = null, CPainHUD pPainHud = null)
        {
            character = pCharacter;
            camera = pCamera;
            painHud = pPainHud;
            rotationEnabled = true;
            touchController = pTouchController;

            // Výpočet momentálneho rozlíšenia hráča.
            m_ScreenResolution = Screen.currentResolution;
            // Integer division expresses the resolution in hundreds of pixels, e.g. 1920x1080
            // becomes 19x10, so sensitivity 50 scales yaw by about 2.6 and pitch by 5.
            m_ScreenResolution.width = m_ScreenResolution.width / 100;
            m_ScreenResolution.height = m_ScreenResolution.height / 100;
        }

        public void LookRotation()
        {
            // While touch is simulated and the left mouse button is up, no rotation is applied and
            // cursor locking is skipped; only the smoothing history is refreshed.
            if(simulateTouch && !Input.GetMouseButton( 0 ) )
            {
                UpdateSmooth();
                return;
            }

            if(rotationEnabled)
            {
                // The delta already carries vertical finger motion in x and horizontal motion in
                // y, so x drives pitch and y drives yaw.
                camRotation = touchController.lastTouchDelta;
                camRotation.y *= XSensitivity / m_ScreenResolution.width;
                camRotation.x *= YSensitivity / m_ScreenResolution.height;

                if(smoothFactor > 0f)
                {
                    // LerpUnclamped pulls the new value toward the last one: with smoothFactor
                    // 0.25, a new value 4 and a last value 0 give 3.
                    camRotation.x = Mathf.LerpUnclamped( camRotation.x, lastCamRotation.x, smoothFactor );
                    camRotation.y = Mathf.LerpUnclamped( camRotation.y, lastCamRotation.y, smoothFactor );
                }

                if(painHud != null)
                {
                    var shakeOffset = painHud.shakeController.shakeOffset;
                    // Shake is mapped to the same swapped axes as the touch delta: shake y adds to
                    // pitch and shake x to yaw.
                    camRotation.x += shakeOffset.y;
                    camRotation.y += shakeOffset.x;
                }

                // Pitch goes on the camera and yaw on the character, so the body turns only
                // horizontally; the negation makes a positive x tilt the camera upward.
                camera.Rotate( -camRotation.x, 0f, 0f );
                character.Rotate( 0f, camRotation.y, 0f );

                if(clampVerticalRotation)
                {
                    // Clamping runs after the rotation, so the camera's local rotation is brought
                    // back within the pitch limits in the same frame.
                    camera.localRotation = ClampRotationAroundXAxis( camera.localRotation );
                }
            }

            UpdateCursorLock();
            UpdateSmooth();
        }

        private void UpdateSmooth()
        {
            // Stores this frame's rotation as the next frame's smoothing target; at smoothFactor 0
            // nothing is kept.
            if(smoothFactor > 0f)
            {
                lastCamRotation = camRotation;
            }
        }

        /// <summary>
        /// Uzamknutie alebo Odomknutie kurzoru.
        /// </summary>
        /// <param name="value"></param>
        public void SetCursorLock(bool value)
        {
            lockCursor = value;
            if(!lockCursor)
            {//we force unlock the cursor if the user disable the cursor locking helper
                // Switching the helper off unlocks the cursor at once, while switching it on
                // leaves the actual lock to the next UpdateCursorLock call.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        /// <summary>
        /// Volá v obslúha logiku pre zamknutia a odomknutie kurzoru myši.
        /// </summary>
        private void UpdateCursorLock()
        {
            //if the user set "lockCursor" we check & properly lock the cursos
            if(lockCursor)
                InternalLockUpdate();
        }

        /// <summary>
        /// Logika pre zamknutie a odomknutie kurzoru myši.
        /// </summary>
        private void InternalLockUpdate()
        {
            // The unlock key frees the cursor and stops rotation, and releasing the left mouse
            // button locks it again and resumes rotation; if both happen in one frame, the key
            // wins.
            if(Input.GetKeyDown( keyToUnlockCursor ))
            {
                m_cursorIsLocked = false;
                rotationEnabled = false;
            }
            else if(Input.GetMouseButtonUp( 0 ))
            {
                m_cursorIsLocked = true;
                rotationEnabled = true;
            }

            if(m_cursorIsLocked)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
            else if(!m_cursorIsLocked)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }

        /// <summary>
        /// Saftey mechanizmus, ktorý zabráni prekladaniu pohľadu cez telo.
        /// Pridá saftey "zábrany" na 360 stupňový pohľad.
        /// </summary>
        /// <returns></returns>
        private Quaternion ClampRotationAroundXAxis(Quaternion q)
        {
            // For a rotation purely about X, scaling so that w is 1 leaves x equal to tan(half the
            // pitch angle), which the next line turns into degrees.
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1.0f;

            //Zmen radiány na stupne.
            float angleX = 2.0F * Mathf.Rad2Deg * Mathf.Atan( q.x );

            // e.g. a pitch of 100 degrees clamps to MaximumX 90, and x is then rebuilt as tan(45°)
            // = 1.
            angleX = Mathf.Clamp( angleX, MinimumX, MaximumX );

            //A nazad.
            q.x = Mathf.Tan( 0.5F * Mathf.Deg2Rad * angleX );

            return q;
        }
    }
}

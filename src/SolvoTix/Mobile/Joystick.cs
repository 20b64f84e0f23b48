using UnityEngine;

namespace SolvoTix.Mobile
{
    /// <summary>
    /// Dotykovy joystick na obrazovce.
    /// <para>A touch that begins inside the joystick's rectangle holds it until the finger lifts;
    /// the finger's offset from where it began, divided by the range and limited to length 1, is
    /// the direction, and it is passed on as the virtual axes "Horizontal" and "Vertical".</para>
    /// </summary>
    public class Joystick : MonoBehaviour
    {
        [Tooltip("Vzdalenost prstu v pixelech pro plnou vychylku")]
        [SerializeField] private float range = 100f;

        private RectTransform rectTransform;
        private int fingerId = -1;
        private Vector2 startPosition;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public bool IsJoystickHolded()
        {
            return fingerId >= 0;
        }

        private void Update()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    if (fingerId < 0 && RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position))
                    {
                        fingerId = touch.fingerId;
                        startPosition = touch.position;
                    }
                }
                else if (touch.fingerId == fingerId)
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        Release();
                    }
                    else
                    {
                        Vector2 offset = (touch.position - startPosition) / range;
                        if (offset.sqrMagnitude > 1f)
                            offset.Normalize();
                        SetDirection(offset);
                    }
                }
            }
        }

        private void OnDisable()
        {
            Release();
        }

        private void Release()
        {
            fingerId = -1;
            SetDirection(Vector2.zero);
        }

        /// <summary>
        /// Vychylka joysticku, each axis from -1 to 1.
        /// </summary>
        private void SetDirection(Vector2 pDirection)
        {
            CrossPlatformInputManager.SetVirtualAxis("Horizontal", pDirection.x);
            CrossPlatformInputManager.SetVirtualAxis("Vertical", pDirection.y);
        }
    }
}

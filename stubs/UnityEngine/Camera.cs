// Stands in for UnityEngine.Camera: no drawing, but Camera.main and screen-to-world rays are real.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                {
                    if (cam != null && cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
                        return cam;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // A ray from the near plane through the pixel; the screen centre looks along forward.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / Screen.width - 1f) * tanHalf * aspect;
            float y = (2f * position.y / Screen.height - 1f) * tanHalf;
            Vector3 local = new Vector3(x, y, 1f);
            Quaternion rotation = transform.rotation;
            Vector3 origin = transform.position + rotation * (local * nearClipPlane);
            return new Ray(origin, rotation * local.normalized);
        }
    }
}

// Stands in for UnityEngine.UI.CanvasScaler (its reference resolution) and UnityEngine.Canvas (a marker here).
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}

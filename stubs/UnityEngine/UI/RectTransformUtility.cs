// Stands in for UnityEngine.RectTransformUtility: a RectTransform's world position is taken as screen pixels.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Vector3 p = rect.position;
            Rect r = rect.rect;
            float x = screenPoint.x - p.x, y = screenPoint.y - p.y;
            return x >= r.xMin && x <= r.xMax && y >= r.yMin && y <= r.yMax;
        }
    }
}

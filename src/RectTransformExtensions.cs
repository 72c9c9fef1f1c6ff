namespace UnityEngine
{
    /// <summary>
    /// Size helpers for RectTransform; they set sizeDelta, which is the size while the anchors
    /// meet.
    /// </summary>
    public static class RectTransformExtensions
    {
        public static void SetWidth(this RectTransform trans, float width)
        {
            trans.sizeDelta = new Vector2(width, trans.sizeDelta.y);
        }

        public static void SetHeight(this RectTransform trans, float height)
        {
            trans.sizeDelta = new Vector2(trans.sizeDelta.x, height);
        }

        public static void SetSize(this RectTransform trans, Vector2 size)
        {
            trans.sizeDelta = size;
        }

        public static float GetHeight(this RectTransform trans)
        {
            return trans.rect.height;
        }
    }
}

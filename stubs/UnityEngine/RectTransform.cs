// Stand-in for the engine's RectTransform: every GameObject here carries one, so UI scripts can
// read their anchors and anchored position.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMax { get; set; } = Vector2.one;

        public Vector2 anchoredPosition { get; set; }
    }
}

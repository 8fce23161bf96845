// Stand-in for the Unity engine's RectTransform, Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility: layout values kept with the rect math; nothing is drawn.
using System;

namespace UnityEngine
{

    public sealed partial class RectTransform : Transform
    {

        internal RectTransform() { }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        Vector2 ParentSize { get { var p = parent as RectTransform; return p != null ? p.rect.size : Vector2.zero; } }
        public Rect rect
        {
            get
            {
                var size = sizeDelta + Vector2.Scale(ParentSize, anchorMax - anchorMin);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
    }
}

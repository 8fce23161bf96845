/*
 * Centers a group of NGUI widgets by moving one transform. Reposition gathers every UIWidget on
 * `_offset` and below it, merges their bounds measured in `_offset`'s own space, and shifts
 * `_offset` so the merged center sits at its parent's origin on the enabled axes. Labels are
 * measured by their printed text rather than their whole widget rect.
 */
namespace Wizard
{
    using UnityEngine;

    public class CenteringUIWidget : MonoBehaviour
    {
        /// <summary>
        /// This is the transform that gets moved. The bounds are measured relative to it, so
        /// calling Reposition again gives the same result.
        /// </summary>
        [SerializeField]
        private Transform _offset;
        [SerializeField]
        private bool _isCenteringHorizontal = true;
        [SerializeField]
        private bool _isCenteringVertical;

        public void Reposition()
        {
            if ((_offset == null) || (!_isCenteringHorizontal && !_isCenteringVertical))
            {
                return;
            }

            UIWidget[] widgets = _offset.GetComponentsInChildren<UIWidget>();
            if (widgets.Length == 0)
            {
                return;
            }
            // Zeroing first means an axis that is not centered ends at zero instead of keeping its
            // old value.
            _offset.localPosition = Vector3.zero;
            Bounds bounds = GetBounds(widgets[0], _offset);
            for (int i = 1; i < widgets.Length; i++)
            {
                bounds.Encapsulate(GetBounds(widgets[i], _offset));
            }
            Vector3 localPosition = _offset.localPosition;
            if (_isCenteringHorizontal)
            {
                // Example: if the merged bounds span x from -20 to 100, the center is 40, so x
                // becomes -40 and the group's middle lands on the parent origin.
                localPosition.x = -bounds.center.x;
            }
            if (_isCenteringVertical)
            {
                localPosition.y = -bounds.center.y;
            }
            _offset.localPosition = localPosition;
        }

        /// <summary>
        /// Non-label widgets return NGUI's bounds relative to the parent. For a label, the bounds
        /// are shrunk to printedSize and kept against the left edge, the center or the right edge,
        /// depending on alignment.
        /// </summary>
        private static Bounds GetBounds(UIWidget widget, Transform parent)
        {
            NGUIText.Alignment alignment;
            if (!(widget is UILabel))
            {
                return widget.CalculateBounds(parent);
            }
            UILabel label = (UILabel)widget;
            alignment = label.alignment;
            // Automatic alignment is taken from the pivot's column: left pivots give Left, middle
            // pivots give Center and right pivots give Right.
            if (alignment == NGUIText.Alignment.Automatic)
            {
                switch (label.pivot)
                {
                    case UIWidget.Pivot.TopLeft:
                    case UIWidget.Pivot.Left:
                    case UIWidget.Pivot.BottomLeft:
                        alignment = NGUIText.Alignment.Left;
                        break;

                    case UIWidget.Pivot.Top:
                    case UIWidget.Pivot.Center:
                    case UIWidget.Pivot.Bottom:
                        alignment = NGUIText.Alignment.Center;
                        break;

                    case UIWidget.Pivot.TopRight:
                    case UIWidget.Pivot.Right:
                    case UIWidget.Pivot.BottomRight:
                        alignment = NGUIText.Alignment.Right;
                        break;
                }
            }
            Bounds bounds = label.CalculateBounds(parent);
            Vector3 size = new Vector3(label.printedSize.x, label.printedSize.y, 0f);
            // Any other alignment keeps the full widget bounds.
            switch (alignment)
            {
                case NGUIText.Alignment.Left:
                    // Example: widget bounds from (0,0) to (200,40) with printed size (120,30)
                    // become (0,0) to (120,30), so the height is also trimmed from the top.
                    bounds.max = bounds.min + size;
                    break;

                case NGUIText.Alignment.Center:
                    bounds.size = size;
                    break;

                case NGUIText.Alignment.Right:
                    bounds.min = bounds.max - size;
                    break;
            }
            return bounds;
        }
    }
}

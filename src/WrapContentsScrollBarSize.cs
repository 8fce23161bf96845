/*
 * Sizes a UIWidget to the full height of a UIWrapContent's index range, adding the widget if
 * absent. Start and ContentUpdate do the same work.
 */
using UnityEngine;

public class WrapContentsScrollBarSize : MonoBehaviour
{
    public UIWrapContent wrapContent;

    void Start()
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget == null){
            widget = gameObject.AddComponent<UIWidget>();
        }

        // Count is |min - max| + 1; itemSize 100 with indices -4 to 0 gives 500.
        widget.height = wrapContent.itemSize * (Mathf.Abs(wrapContent.minIndex - wrapContent.maxIndex) + 1);
        widget.pivot = UIWidget.Pivot.Top;
        // Raises the top-pivoted widget by half an item.
        transform.localPosition = new Vector3(0f, wrapContent.itemSize / 2f, 0f);
    }

    public void ContentUpdate()
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget == null){
            widget = gameObject.AddComponent<UIWidget>();
        }

        widget.height = wrapContent.itemSize * (Mathf.Abs(wrapContent.minIndex - wrapContent.maxIndex) + 1);
        widget.pivot = UIWidget.Pivot.Top;
        transform.localPosition = new Vector3(0f, wrapContent.itemSize / 2f, 0f);
    }
}

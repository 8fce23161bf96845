/*
 * Sizes a top-pivoted UIWidget to the summed sizes of a variable wrap content's items and aligns
 * it with the first item. ContentUpdate can be called again after the items change.
 */
using UnityEngine;

public class WrapVariableContentsScrollBarSize : MonoBehaviour
{
    public UIWrapVariableContentVertical wrapContent;

    void Start()
    {
        ContentUpdate();
    }
    
    //アイテムの合計サイズから自身の高さと位置を更新
    public void ContentUpdate()
    {
        UIWidget widget = gameObject.GetComponent<UIWidget>();
        if (widget == null){
            widget = gameObject.AddComponent<UIWidget>();
        }

        int height = 0;
        for (int i = 0; i < wrapContent.ItemParamList.Count; i++)
        {
            // Adds each item's own size, so items may differ in height.
            height += wrapContent.ItemParamList[i].Size;
        }

        widget.height = height; 
        widget.pivot = UIWidget.Pivot.Top;

        var pos = Vector3.zero;
        // With no items the height is 0 and the widget sits at the local origin.
        if (wrapContent.ItemParamList.Count > 0)
        {
            // 先頭アイテムの位置に合わせる
            float posY = wrapContent.ItemParamList[0].Position;
            pos = new Vector3(pos.x, posY, pos.z);
        }
        transform.localPosition = pos;
    }
}

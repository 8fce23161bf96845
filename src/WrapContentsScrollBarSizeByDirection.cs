/*
 * Sizes a UIWidget to a UIWrapContent's index range along the scroll view's movement axis and
 * offsets it by half an item. Start calls ContentUpdate, which creates or finds the widget on
 * first use.
 */
using UnityEngine;

/// <summary>
/// WrapContentの見た目サイズを調整するクラス、項目スクロール方向別に比をかえる場合はこちら
/// </summary>
public class WrapContentsScrollBarSizeByDirection : MonoBehaviour
{
    /// <summary> スクロールビュー </summary>
    [SerializeField]
    private UIScrollView _scrollView;

    /// <summary> ラップコンテンツ </summary>
    [SerializeField]
    private UIWrapContent _wrapContent;

    /// <summary> 自身のサイズをコントロールするコンポーネント </summary>
    private UIWidget _uiWidget;

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Start()
    {
        ContentUpdate();
    }
    
    /// <summary>
    /// ラップコンテンツに合わせて自身のサイズと位置を更新
    /// </summary>
    public void ContentUpdate()
    {
        if ( _uiWidget == null)
        {
            SetUpUIWidget();
        }

        // ピボットオブジェクトの左上設定
        _uiWidget.pivot = UIWidget.Pivot.TopLeft;

        // アイテムサイズとアイテム数からクリッピングのサイズを算出
        int height = _wrapContent.itemSize * ( Mathf.Abs(_wrapContent.minIndex - _wrapContent.maxIndex) + 1);
        float posZ = _wrapContent.itemSize / 2f;

        // 項目スクロール方向により、割り当てるサイズを変える
        switch(_scrollView.movement)
        {
            case UIScrollView.Movement.Vertical:        // 縦
                _uiWidget.height = height;
                transform.localPosition = new Vector3(0f, posZ, 0f);
                break;
            case UIScrollView.Movement.Horizontal:      // 横
                // Horizontal uses the same length as the width and shifts left by half an item.
                _uiWidget.width = height;
                transform.localPosition = new Vector3(-posZ, 0f, 0f);
                break;
        }
    }

    /// <summary>
    /// UIWidgetの初期化
    /// </summary>
    void SetUpUIWidget()
    {
        // Reuses an existing widget and adds one only when none is present.
        _uiWidget = gameObject.GetComponent<UIWidget>();
        if (_uiWidget == null){
            _uiWidget = gameObject.AddComponent<UIWidget>();
        }
    }
}

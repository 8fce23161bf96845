namespace Wizard.UI.Dialog.ImageSelection
{
    using UnityEngine;

    /// <summary>
    /// 画像セレクトダイアログのMain部分のUIクラス.
    /// </summary>
    public class ImageSelectionBaseUI : MonoBehaviour
    {
        #region プロパティ

        /// <summary>
        /// Distances and durations for the page slide tween; appear and disappear are tuned
        /// separately, so the exit can be faster than the entry.
        /// </summary>
        public float _pageAppearMovingDist = 1100f;
        public float _pageDisappearMovingDist = 1100f;
        public float _pageAppearTime = 0.4f;
        public float _pageDisappearTime = 0.15f;

        /// <summary>ページを変更するためのドラッグの基準距離</summary>
        public float _dragDistForChangePage = 30;

        /// <summary>ページを変更するためのボタン長押しの基準時間</summary>
        public float _pressTimeForChangePage = 0.4f;

        #endregion

        #region フィールド

        /// <summary>領域</summary>
        [SerializeField] private GameObject _obj_panel = null;

        /// <summary>前ページへと遷移するボタン</summary>
        [SerializeField] private GameObject _obj_toPrevPageBtn = null;

        /// <summary>次ページへと遷移するボタン</summary>
        [SerializeField] private GameObject _obj_toNextPageBtn = null;

        /// <summary>カテゴリラベル</summary>
        [SerializeField] private UILabel _label_category = null;

        /// <summary>ページラベル（見出し）</summary>
        [SerializeField] private UILabel _label_headline_page = null;

        /// <summary>ページラベル</summary>
        [SerializeField] private UILabel _label_page = null;

        /// <summary>ページインジケータ</summary>
        [SerializeField] private UIPageIndicator _pageIndicator = null;

        /// <summary>ページインジケータの初期化が終了しているか</summary>
        private bool _isPageIndicatorInitializeFinish = false;

        #endregion

        #region メソッド

        /// <summary>
        /// 初回の処理
        /// </summary>
        private void Awake()
        {
            // The headline label is optional in the prefab, so it is filled only when wired.
            if (_label_headline_page != null)
            {
                _label_headline_page.text = Data.SystemText.Get("Profile_0016");
            }
        }

        /// <summary>
        /// 子要素を追加する
        /// </summary>
        /// <param name="child">子要素</param>
        /// <returns>追加した子要素</returns>
        public GameObject AddChildToPanel(GameObject child)
        {
            // NGUITools.AddChild instantiates a copy of child under the panel; the return value is
            // the new instance, not the argument passed in.
            return NGUITools.AddChild(_obj_panel, child);
        }

        /// <summary>
        /// パネルにコールバックをセットする
        /// </summary>
        /// <param name="onDragStart">Drag開始</param>
        /// <param name="onDrag">Drag</param>
        public void SetPanelCallback(UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag)
        {
            // Drag events go to the panel itself so a swipe over empty space can still change the
            // page; the items carry their own drag listeners as well.
            UIEventListener listener = UIEventListener.Get(_obj_panel);
            listener.onDragStart = onDragStart;
            listener.onDrag = onDrag;
        }

        /// <summary>
        /// 『Prev』ボタンのアクティブ状態をセットする
        /// </summary>
        /// <param name="isActive">アクティブ状態</param>
        public void SetActivePrevPageBtn(bool isActive)
        {
            // These buttons are not null-checked like the labels, so both must be assigned in the
            // prefab.
            _obj_toPrevPageBtn.SetActive(isActive);
        }

        /// <summary>
        /// 『Prev』ボタンにコールバックを設定する
        /// </summary>
        /// <param name="onPress">長押し</param>
        public void SetPrevPageBtnCallback(UIEventListener.BoolDelegate onPress)
        {
            // Only onPress is wired, so a page turn is driven by press and release timing against
            // _pressTimeForChangePage rather than by a click.
            UIEventListener.Get(_obj_toPrevPageBtn).onPress = onPress;
        }

        /// <summary>
        /// 『Next』ボタンのアクティブ状態をセットする
        /// </summary>
        /// <param name="isActive">アクティブ状態</param>
        public void SetActiveNextPageBtn(bool isActive)
        {
            _obj_toNextPageBtn.SetActive(isActive);
        }

        /// <summary>
        /// 『Next』ボタンにコールバックを設定する
        /// </summary>
        /// <param name="onPress">長押し</param>
        public void SetNextPageBtnCallback(UIEventListener.BoolDelegate onPress)
        {
            UIEventListener.Get(_obj_toNextPageBtn).onPress = onPress;
        }

        /// <summary>
        /// カテゴリラベルのテキストをセットする
        /// </summary>
        /// <param name="text">テキスト</param>
        public void SetCategoryLabel(string text)
        {
            if (_label_category != null)
            {
                _label_category.text = text;
            }
        }

        /// <summary>
        /// ページラベルのテキストをセットする
        /// </summary>
        /// <param name="text">テキスト</param>
        public void SetPageLabel(string text)
        {
            if (_label_page == null) return;
            _label_page.text = text;
        }

        /// <summary>
        /// ページインジケータを更新する.
        /// </summary>
        /// <param name="selectPage">選んでいるページ</param>
        /// <param name="maxPage">最大ページ数</param>
        public void UpdatePageIndicator(int selectPage, int maxPage)
        {
            if (_pageIndicator == null) return;

            // The indicator is initialised only once with the first maxPage; later calls with a
            // different maxPage update the selection but never rebuild the dots.
            if (!_isPageIndicatorInitializeFinish)
            {
                _pageIndicator.Init(maxPage, selectPage);
                _isPageIndicatorInitializeFinish = true;
            }

            _pageIndicator.UpdateIndicator(selectPage);
        }

        #endregion
    }
}

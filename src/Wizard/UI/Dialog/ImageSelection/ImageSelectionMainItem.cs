namespace Wizard.UI.Dialog.ImageSelection
{
    using UnityEngine;

    /// <summary>
    /// 画像セレクトダイアログのMainItemのUIクラス.
    /// </summary>
    public class ImageSelectionMainItem : MonoBehaviour
    {
        #region フィールド

        /// <summary>入力判定オブジェクト</summary>
        [SerializeField] private GameObject _obj_collider = null;

        /// <summary>対象テクスチャ</summary>
        [SerializeField] private UITexture _tex_main = null;

        /// <summary>対象スプライト</summary>
        [SerializeField] private UISprite _sprite_main = null;

        /// <summary>名称ラベル</summary>
        [SerializeField] private UILabel _label_name = null;

        /// <summary>テキストラベル</summary>
        [SerializeField] private UILabel[] _textLabels = null;

        /// <summary>選択マーク</summary>
        [SerializeField] private GameObject _obj_selectMark = null;

        /// <summary>NEWマーク</summary>
        [SerializeField] private GameObject _obj_newMark = null;

        /// <summary>選択マークのTween</summary>
        private TweenAlpha _tweenAlpha_selectMark = null;

        /// <summary>NEWマークのTween</summary>
        private TweenPosition _tweenPos_newMark = null;

        /// <summary>NEWマークのTween</summary>
        private TweenAlpha _tweenAlpha_newMark = null;

        #endregion

        #region メソッド

        /// <summary>
        /// 初回の処理
        /// </summary>
        void Awake()
        {
            // Tweens are cached once here; SetActiveSelectMark and SetActiveNewMark assume these
            // components exist whenever the mark objects exist.
            if (_obj_selectMark != null)
            {
                _tweenAlpha_selectMark = _obj_selectMark.GetComponent<TweenAlpha>();
            }

            if (_obj_newMark != null)
            {
                _tweenPos_newMark = _obj_newMark.GetComponent<TweenPosition>();
                _tweenAlpha_newMark = _obj_newMark.GetComponent<TweenAlpha>();
            }
        }

        /// <summary>
        /// 入力判定にコールバックをセットする
        /// </summary>
        /// <param name="onClick">Click時</param>
        /// <param name="onDragStart">Drag開始時</param>
        /// <param name="onDrag">ドラック時</param>
        /// <param name="onPress">長押し</param>
        public void SetColliderCallback(UIEventListener.VoidDelegate onClick, UIEventListener.VoidDelegate onDragStart, UIEventListener.VectorDelegate onDrag, UIEventListener.BoolDelegate onPress)
        {
            // Each setter replaces the existing delegates rather than adding to them, so calling
            // it again rebinds the item.
            if (_obj_collider == null) return;
            UIEventListener listener = UIEventListener.Get(_obj_collider);
            listener.onClick = onClick;
            listener.onDragStart = onDragStart;
            listener.onDrag = onDrag;
            listener.onPress = onPress;
        }

        /// <summary>
        /// メインテクスチャをセットする
        /// </summary>
        /// <param name="texture">テクスチャ</param>
        public void SetMainTexture(Texture texture)
        {
            if (_tex_main != null)
            {
                _tex_main.mainTexture = texture;
            }
        }

        /// <summary>
        /// メインスプライトのアクティブ状態をセットする
        /// </summary>
        /// <param name="isActive">アクティブ状態</param>
        public void SetActiveMainSprite(bool isActive)
        {
            if (_sprite_main == null) return;
            // Skips SetActive when the state already matches, avoiding a redundant enable or
            // disable on every refresh.
            if (_sprite_main.gameObject.activeSelf == isActive) return;
            _sprite_main.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// 名前をセットする
        /// </summary>
        /// <param name="name">名前</param>
        public void SetName(string name)
        {
            if (_label_name != null)
            {
                _label_name.SetWrapText(name);
            }
        }

        /// <summary>
        /// テキストをセットする
        /// </summary>
        /// <param name="texts">テキスト</param>
        public void SetTexts(string[] texts)
        {
            // テキストを空に
            if (texts == null)
            {
                ClearTexts();
                return;
            }

            // Indexes _textLabels by the input length, so texts must not have more entries than
            // there are labels; extra labels keep their previous text.
            for (var i = 0; i < texts.Length; ++i)
            {
                _textLabels[i].text = texts[i];
            }
        }

        /// <summary>
        /// テキストを空にする
        /// </summary>
        private void ClearTexts()
        {
            for (var i = 0; i < _textLabels.Length; ++i)
            {
                _textLabels[i].text = string.Empty;
            }
        }

        /// <summary>
        /// 選択マークのアクティブ状態をセットする
        /// </summary>
        /// <param name="isActive">アクティブ状態</param>
        public void SetActiveSelectMark(bool isActive)
        {
            if (_obj_selectMark == null) return;
            if (_obj_selectMark.activeSelf != isActive)
            {
                _obj_selectMark.SetActive(isActive);
            }

            // The ping-pong is restarted on every call with true, even when the mark was already
            // shown.
            if (isActive)
            {
                _tweenAlpha_selectMark.PlayPingPong();
            }
        }

        /// <summary>
        /// NEWマークのアクティブ状態をセットする
        /// </summary>
        /// <param name="isActive">アクティブ状態</param>
        public void SetActiveNewMark(bool isActive)
        {
            if (_obj_newMark == null) return;
            if (_obj_newMark.activeSelf != isActive)
            {
                _obj_newMark.SetActive(isActive);
            }

            if (isActive)
            {
                // Both tweens are rewound before playing so the NEW mark animates from the start
                // on each refresh, including when it was already visible.
                _tweenPos_newMark.ResetToBeginning();
                _tweenPos_newMark.PlayForward();
                _tweenAlpha_newMark.ResetToBeginning();
                _tweenAlpha_newMark.PlayForward();
            }
        }

        /// <summary>
        /// グレー設定を行う
        /// </summary>
        /// <param name="isGrey">true：グレー設定適用 false：かかっているグレー設定を初期値に戻す</param>
        public void SetGrey(bool isGrey)
        {
            // Only the main texture is greyed; the sprite, labels and marks keep their colours.
            if (null != _tex_main)
            {
                GameObject go = _tex_main.gameObject;
                UIManager.SetObjectToGrey(go, isGrey);
            }
        }
        #endregion
    }
}

/*
 * Runs the round switch beside the chapter list. It forwards taps to OnClick, picks body and arrow
 * sprites from whether the list is shown and which scroll directions are open, blinks the open
 * arrows, and tilts the body while the list is scrolled past either end. The owner sets
 * IsScrollUpEnable and IsScrollDownEnable before the update calls that read them, and calls
 * UpdateArrowAlpha each frame to move the blink along. Rotation uses iTween:
 * UpdateRotationOnScroll follows the overscroll and ResetRotationOnScroll springs the body back to
 * zero.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// 画面右側に配置した、章の一覧の表示非表示を切り替える スイッチ の操作を提供するクラス
    /// </summary>
    public class ChapterSelectSphere : MonoBehaviour
    {
        #region Consts
        private const float ARROW_ANIMATION_SPEED = 1f;             // 矢印の点滅速度
        private const float SCROLL_ROTATE_REVISION = 7f;             // スクロール時ボタンの回転量の調整
        #endregion

        #region 変数

        [SerializeField] private UIButton _button = null;                           // タップ判定に使用
        [SerializeField] private UISprite _bodySprite = null;                       // ボタンの表示部分
        [SerializeField] private UISprite _arrowDownSprite = null;                  // 下向きの矢印の表示用
        [SerializeField] private UISprite _arrowUpSprite = null;                    // 上向きの矢印の表示用

        /// <summary>
        /// One blink alpha shared by both arrows, moved between 0 and 1 by UpdateArrowAlpha.
        /// </summary>
        private float _arrowAlpha = 1f;                                             // 矢印のアルファ値保存用
        private bool _isArrowAlphaDown = true;                                      // 矢印の点滅処理でアルファ値を下げている途中かどうか
        #endregion

        #region 取得処理系
        public System.Action OnClick { get; set; }                                  // ボタンをタップすると実行される処理
        public bool IsScrollUpEnable { get; set; }                                  // 章パネルの上にスクロールができるかどうか
        public bool IsScrollDownEnable { get; set; }                                // 章パネルの下にスクロール出来るかどうか

        #endregion

        void Start()
        {
            this._button.onClick.Add(new EventDelegate(() => OnClick.Call()));
        }

        #region 描画

        /// <summary>
        /// 章選択ボタンのstatusを設定する
        /// </summary>
        /// <param name="isChapterSelectVisible">章選択が出ているかどうか</param>
        /// <param name="isSelectEnable">章を選択可能な状態かどうか</param>
        public void UpdateChapterSelectStatus(bool isChapterSelectVisible, bool isSelectEnable)
        {
            // The body uses the 01 sprite only when the list is visible and selection is enabled,
            // and the 03 sprite otherwise. An arrow gets the blinking alpha only when the list is
            // visible and that direction can scroll; every other arrow is drawn opaque.
            this._bodySprite.spriteName = this.GetBodySpriteName(isChapterSelectVisible, isSelectEnable);
            this._arrowUpSprite.spriteName = GetArrowSpriteName(isChapterSelectVisible, IsScrollUpEnable);
            this._arrowDownSprite.spriteName = GetArrowSpriteName(isChapterSelectVisible, IsScrollDownEnable);

            this._arrowUpSprite.alpha = isChapterSelectVisible && IsScrollUpEnable ? _arrowAlpha : 1f;
            this._arrowDownSprite.alpha = isChapterSelectVisible && IsScrollDownEnable ? _arrowAlpha : 1f;
        }

        /// <summary>
        /// 章を選択した時に呼ばれる処理
        /// 選択が完了してスイッチが章リスト出現モードに変更された時
        /// </summary>
        public void OnSelectChapter(bool isChapterSelectEnable)
        {
            this._arrowUpSprite.spriteName = GetArrowSpriteName(isChapterSelectEnable, IsScrollUpEnable);
            this._arrowDownSprite.spriteName = GetArrowSpriteName(isChapterSelectEnable, IsScrollDownEnable);

            // Unlike UpdateChapterSelectStatus, the alpha here depends only on the scroll flags
            // and not on the flag passed in.
            this._arrowUpSprite.alpha = IsScrollUpEnable ? _arrowAlpha : 1f;
            this._arrowDownSprite.alpha = IsScrollDownEnable ? _arrowAlpha : 1f;
        }

        /// <summary>
        /// 矢印の点滅演出を更新
        /// </summary>
        public void UpdateArrowAlpha()
        {
            // At speed 1 the alpha takes one second to fall from 1 to 0 and one second to rise
            // back; reaching an end flips the direction for the next frame. An arrow that cannot
            // scroll keeps its last alpha.
            if (UpdatePingPongByDeltaTime
                (ref this._arrowAlpha, 0f, 1f, ARROW_ANIMATION_SPEED, this._isArrowAlphaDown))
            {
                this._isArrowAlphaDown = !this._isArrowAlphaDown;
            }

            if (this.IsScrollUpEnable)
            {
                this._arrowUpSprite.alpha = this._arrowAlpha;
            }
            if (this.IsScrollDownEnable)
            {
                this._arrowDownSprite.alpha = this._arrowAlpha;
            }
        }

        /// <summary>
        /// スクロール時の回転を更新
        /// </summary>
        /// <param name="areaY">移動内でのスクロール位置</param>
        /// <param name="chapterCount">Chapterの数</param>
        public void UpdateRotationOnScroll (float areaY,int chapterCount) {
          
            // スクロール中は回転アニメーションを止める
            iTween.Stop(this._bodySprite.gameObject);


            // スクロール範囲外に出た量から回転量を計算する
            float rotationZ = 0f;
            float BUTTON_HEIGHT = 80f;
            float OVERSCROLL_OFFSET = 50f;

            // Tilting starts once the scroll goes more than 50 past the last chapter or more than
            // 50 above the start. With 5 chapters the limit is 350: areaY 420 gives (350 - 420) /
            // 7 * -1 = 10, areaY -120 gives about -17.1, and any value in between gives 0.
            if(areaY >= chapterCount * BUTTON_HEIGHT - OVERSCROLL_OFFSET)
            {
                rotationZ = chapterCount * BUTTON_HEIGHT - OVERSCROLL_OFFSET - areaY;
                rotationZ /= SCROLL_ROTATE_REVISION;
                rotationZ *= -1;
            }
            else if ( areaY <= -OVERSCROLL_OFFSET )
            {
                rotationZ = areaY;
                rotationZ /= SCROLL_ROTATE_REVISION;
            }
            // 回転を反映する
            iTween.RotateUpdate(_bodySprite.gameObject, new Vector3(0, 0, rotationZ), 0.2f);
        }

        /// <summary>
        /// スクロールによって回転した角度を元に戻す
        /// </summary>
        public void ResetRotationOnScroll()
        {
            iTween.Init(_bodySprite.gameObject);
            // The elastic ease overshoots zero before settling there, over 1.35 seconds.
            iTween.RotateTo(_bodySprite.gameObject, iTween.Hash("z", 0, "time", 1.35f, "easetype", iTween.EaseType.easeOutElastic));
        }
        #endregion

        #region 取得処理

        /// <summary>
        /// 矢印のスプライト名を取得する
        /// </summary>
        /// <param name="isChapterSelectEnable">章を選択可能かどうか</param>
        /// <param name="isscrollenable">スクロールができるかどうか</param>
        /// <returns>矢印のスプライト名</returns>
        string GetArrowSpriteName(bool isChapterSelectEnable, bool isscrollenable)
        {
            if (isChapterSelectEnable)
            {
                // A scrollable direction in a visible list gets 01, a blocked one gets 02, and
                // every arrow of a hidden list gets 03.
                return isscrollenable ? "arrow_jog_01" : "arrow_jog_02";
            }
            else
            {
                return "arrow_jog_03";
            }
        }

        /// <summary>
        /// ボタン本体のスプライト名を取得する
        /// </summary>
        /// <param name="isChapterSelectEnable">章を選択可能かどうか</param>
        /// <param name="isChapterListSwitchEnable">章リストが表示切り替えが可能かどうか</param>
        string GetBodySpriteName(bool isChapterSelectEnable, bool isChapterListSwitchEnable)
        {
            if (!isChapterListSwitchEnable)
                return "btn_jog_03_core";
            else
            {
                return isChapterSelectEnable ? "btn_jog_01_core" : "btn_jog_03_core";
            }
        }

        /// <summary>
        /// 値をmin～maxの間で往復させる
        /// </summary>
        /// <param name="val">更新する値</param>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <param name="speed">1秒あたりの変化量</param>
        /// <param name="isdown">値を下げているかどうか</param>
        /// <returns>端に到達したかどうか</returns>
        private static bool UpdatePingPongByDeltaTime(ref float val, float min, float max, float speed, bool isdown)
        {
            // Clamps the value at the end it reaches and returns true only on that frame; the
            // caller flips isdown.
            bool isReached = false;
            if (isdown)
            {
                val = val - speed * Time.deltaTime;
                if (val < min)
                {
                    val = min;
                    isReached = true;
                }
            }
            else
            {
                val = val + speed * Time.deltaTime;
                if (val > max)
                {
                    val = max;
                    isReached = true;
                }
            }
            return isReached;
        }
        #endregion
    }
}

/*
 * A turn-end button with no button behind it. Each method does nothing or returns a fixed value,
 * and only _isButtonForcedOff keeps what is set.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// ターン終了ボタンのない側 (ボタンを持たないビュー) のボタン。表示も効果もなく、押せない状態だけを持つ。
    /// </summary>
    public class NullTurnEndButtonUi : ITurnEndButtonUI
    {
        public bool _isButtonForcedOff { get; set; }

        public void ShowBtn(bool showEffect)
        {
        }

        public void HideBtn()
        {
        }

        public void DisableButton()
        {
        }

        public void Recovery()
        {
        }

        public void EnableEndTurnPulsateEffect()
        {
        }

        public void DisableEndTurnPulsateEffect()
        {
        }

        /// <summary>ボタンがないので原点</summary>
        public Vector3 GetBtnPosition()
        {
            return Vector3.zero;
        }

        public GameObject GetTurnEndButton()
        {
            // Callers get null here, so they must check it before using the GameObject.
            return null;
        }
    }
}

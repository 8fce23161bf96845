/*
 * The turn-end button: show, hide, disable, pulse effect and position. NullTurnEndButtonUi
 * implements it with no button, returning the origin and null.
 */
using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// ターン終了ボタン
    /// </summary>
    public interface ITurnEndButtonUI
    {
        /// <summary>true の間は押せない (復帰の途中など)</summary>
        bool _isButtonForcedOff { get; set; }

        void ShowBtn(bool showEffect);
        void HideBtn();
        void DisableButton();
        void Recovery();
        void EnableEndTurnPulsateEffect();
        void DisableEndTurnPulsateEffect();
        Vector3 GetBtnPosition();
        GameObject GetTurnEndButton();
    }
}

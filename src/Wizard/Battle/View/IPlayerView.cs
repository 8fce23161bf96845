/*
 * Describes the player's own side, adding to IBattlePlayerView: menu flags, field detail, card
 * dragging and its cancel, the turn-end button and dialog, and the keyword, retire and setting
 * panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 自分の側のバトル画面: カードの詳細、カードの移動と攻撃の矢印、ターン終了ボタンとダイアログ、
    /// キーワードやメニューのパネル。BattlePlayerView と NullPlayerView が実装する。
    /// </summary>
    public interface IPlayerView : IBattlePlayerView
    {
        bool IsMenuOpen { get; set; }
        bool IsMenuCloseEscape { get; set; }
        bool IsShowTurnEndDialogOfNotAttackingOrPlaying { get; }
        bool IsShowTurnEndDialogOfNotUsingHeroSkill { get; }
        bool IsFieldDetailOn();
        void MoveCard(BattleCardBase hitCard, Vector3 pos);
        /// <summary>
        /// Cancelling a move takes the position and rotation to return the card to.
        /// </summary>
        void MoveCardCancel(BattleCardBase hitCard, Vector3 position, Quaternion rotation, bool IsPress = false);
        void ResetTouchable();

        // ターン終了
        void ShowTurnEndButton(bool isActive = true);
        void ForceShowTurnEndButton();
        void ShowTurnEndDialog(GameObject return_obj = null);
        void UpdateTurnEndPulseEffect();

        // パネルとダイアログ
        void ShowKeyPanel(int page);
        void HideKeyPanel();
        /// <summary>
        /// This keyword panel takes its card master and base parameter explicitly, while
        /// BattlePlayerView's static overloads pass CardMasterId.Default.
        /// </summary>
        DialogBase CreateKeyPanel(BattleCardBase card, UILabel label, CardMaster.CardMasterId cardMasterId, CardParameter baseParameter);
        DialogBase ShowRetireConfirmPanel();
        DialogBase CreateBattleSetting();
        void AddPopUpPanel(NonDialogPopup popup, BattlePlayerViewBase.BattleDialogItem item);
    }
}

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
        bool _isEvolutionSkillSelect { get; set; }
        bool IsEvolutionStart { get; set; }
        bool IsEvolutionVfx { get; set; }
        bool IsMenuOpen { get; set; }
        bool IsMenuCloseEscape { get; set; }
        BattleCardBase DetailOpenCard { get; }
        GameObject CardMoveEffect { get; set; }
        bool CanPlayerEndTurnImmediately { get; }
        bool IsShowTurnEndDialogOfNotAttackingOrPlaying { get; }
        bool IsShowTurnEndDialogOfNotUsingHeroSkill { get; }

        event Action OnRetire;
        event Func<bool> OnCheckImmediateTurnEnd;
        event Action OnStartMoveCard;
        event Action OnCancelMoveCard;
        event Action OnOpenEvolveDialoguePanel;
        event Action OnLockOn;
        event Action OnReleaseLockOn;
        event Action OnOpenDetailPanel;

        // 詳細
        void ShowDetailPanel(BattleManagerBase battleMgrBase, OperateMgr operateMgr, BattleCardBase card, DetailPanelControl.ShowRequest showRequest,
            BattleLogItem.CardTextureOption textureOption = BattleLogItem.CardTextureOption.Null, BuffInfo buff = null, string divergenceId = "", int logTextureId = 0);
        void ShowDetailPanelList(BattleManagerBase battleMgrBase, OperateMgr operateMgr, List<BattleCardBase> cards, DetailPanelControl.ShowRequest showRequest);
        void HideDetailPanel();
        void HideSubDetailPanel();
        bool IsDetailOn();
        bool IsFieldDetailOn();
        BattleCardBase GetDetailCard();
        void SetDetailScreenPosition(bool right);
        Effect DetailPanelSelectEffectOn(BattleCardBase selectedCard, DetailPanelControl.ShowRequest request);
        void DetailPanelSelectEffectOff();
        void DetailReverseOver();
        void GetCardSelectedWithButton(Camera camera, ref UIButton button, ref BattleCardBase card, ref GameObject check);
        void CallOnOpenEvolveDialoguePanel();

        // カードの移動と攻撃
        void DragArrowStart(BattleManagerBase battleMgr, BattleCardBase attackCard, GameObject arrowHead);
        void DragArrowStart(BattleManagerBase battleMgr, GameObject startObject, GameObject arrowHead, bool isTargettingEnemy = true);
        void DragArrow(BattleManagerBase battleMgr, GameObject arrowHead, Vector3 pos);
        void MoveCardStart(BattleCardBase moveCard, bool isEffectAndSoundOn);
        void MoveCard(BattleCardBase hitCard, Vector3 pos);
        void MoveCardCancel(BattleCardBase hitCard, Vector3 position, Quaternion rotation, bool IsPress = false);
        void CancelCardDrag(BattleCardBase cardBeingDragged);
        bool IsMoving();
        void CardMoveEffectSwitch(bool on);
        void LockOnAttackTarget(BattleCardBase Attacker, BattleCardBase Target);
        void ResetTouchable();
        void OffNotHideAndNotCreate();
        void HideModeEffect(bool on);

        // ターン終了
        void ShowTurnEndButton(bool isActive = true);
        void ForceShowTurnEndButton();
        void ShowTurnEndDialog(GameObject return_obj = null);
        void UpdateTurnEndPulseEffect();
        VfxBase HideTurnEndPulseEffect();
        void ShowPlayerTurnEnd(bool isAuto = false);

        // パネルとダイアログ
        void ShowKeyPanel(int page);
        void HideKeyPanel();
        DialogBase CreateKeyPanel(BattleCardBase card, UILabel label, CardMaster.CardMasterId cardMasterId, CardParameter baseParameter);
        DialogBase ShowRetireConfirmPanel();
        DialogBase CreateBattleSetting();
        DialogBase ShowFusionCardPlayDialog(EventDelegate onClickOk, Action onClose);
        void ClearDifferentiatePopUp(List<BattlePlayerViewBase.BattleDialogItem> deselectionItem);
        void AddPopUpPanel(NonDialogPopup popup, BattlePlayerViewBase.BattleDialogItem item);
    }
}

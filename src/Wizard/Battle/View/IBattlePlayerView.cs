/*
 * Describes one player's side of the battle screen: recovery, hand focus and arrangement,
 * selection and choice UIs, fusion, alerts, the turn-end button, the choice-brave button, and the
 * grids and panels that hold its objects. The hand, in-play and play-queue views and the hand and
 * attack select controls are exposed as properties. Callbacks come in through the settable
 * OnCancelPlayCard and OnSelect. IPlayerView extends this for the player's own side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 一人のプレイヤー (自分か相手) のバトル画面: 手札・場・プレイ待ちのビュー、選択UI、アラート、ターン終了ボタン。
    /// BattlePlayerViewBase とその派生、NullBattlePlayerView が実装する。
    /// </summary>
    public interface IBattlePlayerView
    {
        VfxBase Recovery(bool doseFirst, bool isFocusHand);
        VfxBase RecoveryTurnStart();
        ITurnEndButtonUI TurnEndButtonUI { get; }
        GameObject EpIcon { get; }
        bool IsSelecting { get; }
        /// <summary>
        /// All four flags have defaults: a bare AllClear() passes popUpClose false and the other
        /// three true.
        /// </summary>
        void AllClear(bool popUpClose = false, bool isRemoveSideLog = true, bool isStopDrag = true, bool isResetDetail = true);
        HandViewBase HandView { get; }
        HandControl HandControl { get; }
        bool IsTouchable();
        void DragArrowStop(BattleManagerBase battleMgr);
        VfxBase HandUnfocus();
        VfxBase HandFocus();
        void DisableSettingFlag();
        void HideAlertDialogue();
        void ShowAlert(PanelMgr.BattleAlertType AlertType, bool isClass, string text = null);
        VfxBase RearrangeHand();
        /// <summary>
        /// StopShowSelect returns nothing, while CreateStopShowSelectVfx returns a VfxBase and adds
        /// stopChoiceSelectUiImmediately, which is true by default.
        /// </summary>
        void StopShowSelect(BattleCardBase actCard, bool isAct, bool isTransformskill = false, bool isNewReplayMoveTurn = false);
        GameObject GetCheckFromIndex(int index);
        void SetCancelPlayChoiceTransformCards(BattleCardBase actCard, BattleCardBase transformCard);
        void SetCancelPlayCardWithChoice(BattleCardBase actCard, List<BattleCardBase> choiceCards);
        void ReleaseLockOnTarget();
        PlayQueueViewBase PlayQueueView { get; }
        AttackSelectControl AttackSelectControl { get; }
        void ClearSelectCardList();
        void SetSelectCardList(List<BattleCardBase> list);
        InPlayViewBase InPlayView { get; }
        Vector3 GetPPLabelPosition();
        GameObject StatusParentPanel { get; }
        SideLogControl GetSideLogControl(bool isSkillTargetSelect);
        GameObject AnchorL { get; }
        GameObject EpPanel { get; }
        UIGrid HandDeck { get; }
        UIGrid SetDeck { get; }
        GameObject CemeteryParent { get; }
        GameObject BanishParent { get; }
        /// <summary>
        /// Assigning to this delegate replaces the callback, while += adds one more to its
        /// invocation list.
        /// </summary>
        Action<bool> OnCancelPlayCard { get; set; }
        VfxBase CreateStopShowSelectVfx(BattleCardBase actCard, bool isAct, bool stopChoiceSelectUiImmediately = true, bool isTransformskill = false, bool isNewReplayMoveTurn = false);
        VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol = false);
        void CancelPlayCard(BattleCardBase actCard, bool isPlay = false, bool isNewReplayMoveTurn = false);
        VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol, BattleCardBase accelerateCard, bool isChoiceBrave);
        /// <summary>
        /// The fusion UI takes the decision handler as an EventDelegate along with a
        /// maxSelectCount, which SelectedFusionIngredientCard also takes.
        /// </summary>
        void StartShowFusionUI(BattleCardBase actCard, IEnumerable<BattleCardBase> selectableCards, int maxSelectCount, EventDelegate onClickDecision);
        VfxBase RemoveFusionSelectedCardFromHand(List<BattleCardBase> selectedCards);
        void StopFusionUI();
        Action OnSelect { get; set; }
        void SelectedFusionIngredientCard(int index, bool isActive, int maxSelectCount);
        void UpdateFusionUi(bool isTouchableDecisionButton);
        /// <summary>
        /// The replay's extension method of the same name turns any sequence, or null, into the
        /// List this member needs.
        /// </summary>
        void SetNotCancelCollider(List<BattleCardBase> cards, bool isEnable);
        void ShowChoiceSelectUI(BattleCardBase actCard, IList<BattleCardBase> choiceCards, SkillBase skill, bool isEvolve, bool isChoiceBrave);
        VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards);
        Transform ChoiceBraveButtonTransform { get; }
        bool IsShowCantChoiceBraveText { get; }
        void ShowChoiceBraveButton(bool isNewReplay);
        void UpdateChoiceBraveButtonPulsateEffectAndSprite();
        void HideChoiceBraveButtonPulsateEffect();
        VfxBase SetBp(int bp);
    }
}

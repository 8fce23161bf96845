using System.Linq;
using UnityEngine;
using Wizard.Battle.Phase;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The touches on the player's board cards and on the first hand at the mulligan: a follower
/// pressed in the player's turn is dragged to the target of its attack; a board card tapped, either
/// side's, shows its detail (the player's with the evolve button), a leader tapped its own; a first-hand card tapped at the mulligan is marked to go
/// back, or kept again.
/// </summary>
public partial class TouchControl
{
    /// <summary>The pointer went down on one of the player's followers that may attack: the drag picks its target.</summary>
    private VfxBase StartInPlayCardTouch(InputMgr inputMgr, Camera camera)
    {
        var hit = FindTouchPositionObject(BattlePlayer.InPlayCards.Where(c => c.BattleCardView != null).Select(c => c.BattleCardView.GameObject), camera);
        var card = BattlePlayer.InPlayCards.FirstOrDefault(c => c.BattleCardView != null && c.BattleCardView.GameObject == hit);
        if (card == null || !card.CanAttack())
            return NullVfx.GetInstance();
        return StartTouchProcessor(new AttackTargetSelectTouchProcessor(_battleMgr, card, inputMgr, _prediction), card);
    }

    /// <summary>A tap (a click: let go soon, without moving) on a board card of either side or on a leader opens its detail (a leader's: its buffs and special skills).</summary>
    private void OpenTappedInPlayCardDetail(Camera camera)
    {
        var inputMgr = GameMgr.GetIns() != null ? GameMgr.GetIns().GetInputMgr() : null;
        if (inputMgr == null || !inputMgr.IsClick() || !CanStartTouch())
            return;
        var cards = BattlePlayer.ClassAndInPlayCardList.Concat(_battleMgr.BattleEnemy.ClassAndInPlayCardList).Where(c => c != null && c.BattleCardView != null).ToList();
        var hit = FindTouchPositionObject(cards.Select(c => c.BattleCardView.GameObject), camera);
        var card = cards.FirstOrDefault(c => c.BattleCardView.GameObject == hit);
        if (card != null)
            BattlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, card, DetailPanelControl.ShowRequest.NORMAL);
    }

    /// <summary>A touch that goes down off the detail panel closes the card detail (shown, or hidden by its own button).</summary>
    private void CloseDetailOnTouch(InputMgr inputMgr)
    {
        if (inputMgr != null && inputMgr.IsDown() && _battleMgr.DetailMgr != null && !(DetailMgr.GetCamera() is Camera detailCamera
            && Physics.RaycastAll(detailCamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity).Any(d => d.collider.CompareTag("DetailPanel"))))
            ResetDetail();
    }

    /// <summary>
    /// A tap on a card of the first hand before the mulligan is decided: on the mulligan screen its
    /// operate control marks it; in a battle without that screen it joins (or leaves) the swap list
    /// that the decide button submits.
    /// </summary>
    private void TouchMulliganCard(InputMgr inputMgr, Camera camera)
    {
        if (!inputMgr.IsClick())
            return;
        var screenPhase = _battleMgr.GetCurrentPhase() as MulliganPhaseBase;
        if (screenPhase == null && !(_battleMgr.GetCurrentPhase() is MulliganPhase))
            return;
        var cards = screenPhase != null ? screenPhase.MulliganMgr.PlayerMlgCtrl.FirstDrawList.ToList() : BattlePlayer.HandCardList.ToList();
        var hit = FindTouchPositionObject(cards.Where(c => c.BattleCardView != null).Select(c => c.BattleCardView.GameObject), camera);
        var card = cards.FirstOrDefault(c => c.BattleCardView != null && c.BattleCardView.GameObject == hit);
        if (card == null)
            return;
        if (screenPhase != null)
            screenPhase.OperateControl.OnTouchCard(card);
        else if (!_battleMgr.MulliganSwapCards.Remove(card))
            _battleMgr.MulliganSwapCards.Add(card);
    }
}

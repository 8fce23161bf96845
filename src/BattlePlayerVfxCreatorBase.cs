/*
 * Creates the effect steps for a player's PP, BP and EP changes and for card draws, working
 * through the battle view given to the constructor. PP and BP changes pair a UI effect with an
 * instant status update. Each is wrapped in a parallel player, so the effect and the number change
 * start together. A draw builds a sequential chain: it first corrects the displayed costs, then
 * runs the draw and end-draw steps.
 */
using System;
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using UnityEngine;

public class BattlePlayerVfxCreatorBase : IBattlePlayerVfxCreator
{
    #region private

    private readonly IBattlePlayerView m_battleView;

    #endregion

    #region public

    public BattlePlayerVfxCreatorBase(IBattlePlayerView battleView)
    {
        this.m_battleView = battleView;
    }

    public VfxBase CreateUsePp(int pp, int maxPp, Vector3 labelPosition, bool newReplayMoveTurn)
    {
        // On a new replay move turn, only the PP value is set, with no cost effect.
        if (newReplayMoveTurn)
        {
            return ParallelVfxPlayer.Create(
                InstantVfx.Create(() => m_battleView.StatusParentPanel.GetComponent<IStatusPanelControl>().SetPp(pp, maxPp, newReplayMoveTurn)));
        }

        return ParallelVfxPlayer.Create(
            new LoadAndPlayEffectVfx("cmn_ui_cost_1", position: labelPosition),
            InstantVfx.Create(() => m_battleView.StatusParentPanel.GetComponent<IStatusPanelControl>().SetPp(pp, maxPp, newReplayMoveTurn)));
    }

    public VfxBase CreateUseBp(int bp, int deltaBp, Func<Vector3> getPosition, bool isVariableCost, bool isSelf)
    {
        // During recovery, or for a variable cost, BP is set with no effect and no sound.
        if (BattleManagerBase.GetIns().IsRecovery || isVariableCost)
        {
            return ParallelVfxPlayer.Create(m_battleView.SetBp(bp));
        }

        // A negative delta selects cmn_ui_hbp_2, otherwise cmn_ui_hbp_1. The sound plays only for
        // a negative delta on the own side, and it plays when the step is created, not when it
        // runs.
        var effectName = deltaBp < 0 ? "cmn_ui_hbp_2" : "cmn_ui_hbp_1";
        if (deltaBp < 0 && isSelf)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_HBP_UP);
        }

        return ParallelVfxPlayer.Create(
            new LoadAndPlayEffectVfx(effectName, position: getPosition, targetLayer: BattleManagerBase.GetIns().Battle3DContainer.layer),
            m_battleView.SetBp(bp));
    }

    public VfxBase CreateUpdateEp(int evolCount, int evolveWaitTurnCount)
    {
        return new UpdateEpVfx(m_battleView, evolCount, evolveWaitTurnCount);
    }

    public VfxBase CreateCardDraw(IEnumerable<BattleCardBase> cards, bool isOpenDrawSkill)
    {
        // Steps run in order, so every cost correction is applied before the draw animation
        // starts.
        var vfxForCard = SequentialVfxPlayer.Create();
        foreach (var card in cards)
        {
            //カードを引く一瞬だけはオリジナルのコストが表示されない不具合を修正
            if (card.BaseCost != card.Cost)
            {
                // The cost list and the hand flag are captured when the chain is built, so the
                // instant step shows the cost as it was then. Cards whose cost equals their base
                // cost get no correction step.
                var costList = card.BattleCardView.GetUseCostList(card.Cost, false);
                var isInHand = card.IsInHand;
                vfxForCard.Register(
                    InstantVfx.Create(() => card.BattleCardView.UpdateCost(costList, true, true, isInHand)));
            }
        }

        vfxForCard.Register(new PlayerDrawCardVfx(cards, isOpenDrawSkill));
        vfxForCard.Register(new PlayerEndDrawVfx(cards));
        return vfxForCard;
    }

    #endregion
}

/*
 * Hand view whose add, remove and rearrange calls do nothing and whose focus calls return empty
 * effects. A caller can drive it like a real hand without anything moving.
 */
using UnityEngine;
using DG.Tweening;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NullHandView : HandViewBase {

    protected override void RearrangeHand(float rearrangeTime, bool isNewReplayMoveTurn = false) {
    }

    public override void AddCardToView(IBattleCardView cardViewToAdd, float deckRearrangeTime, bool isNewReplayMoveTurn = false) {
    }

    public override void AddCardToViewWithoutRearrange(IBattleCardView cardViewToAdd) {
    }

    public override void RemoveCardFromView(IBattleCardView cardViewToRemove, float deckRearrangeTime) {
    }

    public override void RemoveCardFromViewWithoutRearrange(IBattleCardView cardViewToRemove) {
    }

    public override VfxBase HandUnfocus() {
        return NullVfx.GetInstance();
    }

    public override VfxBase HandFocus() {
        return NullVfx.GetInstance();
    }

    /// <summary>
    /// Returns a player hand control even though every layout method in this view is empty.
    /// </summary>
    protected override HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera) {
        return new HandControlPlayer(handGameObject, battleCamera);
    }
}

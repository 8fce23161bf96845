/*
 * In-play view that lays out nothing and ignores removals. Its rearrange override only sets its
 * own time to zero during recovery.
 */
using UnityEngine;

using Wizard.Battle.View;


public class NullInPlayView : InPlayViewBase {

    protected override void RearrangeInplay(float rearrangeTime) {
        // リプレイ中の場合、リプレイ情報を取り出すための配布のシャッフルはアニメーションを無くす
        if (BattleManagerBase.GetIns().IsRecovery) {
            rearrangeTime = 0f;
        }
    }

    public override void RemoveCardFromView(IBattleCardView cardViewToRemove, float deckRearrangeTime) {
    }
}

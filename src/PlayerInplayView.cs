/*
 * Lays out the player's in-play cards and snaps them into place with zero duration while the
 * battle manager reports recovery.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerInplayView : InPlayViewBase {
    public PlayerInplayView(GameObject gameObject) : base(gameObject) {
    }


    protected override void RearrangeInplay(float rearrangeTime) {
        // リプレイ中の場合、リプレイ情報を取り出すための配布のシャッフルはアニメーションを無くす
        if (BattleManagerBase.GetIns().IsRecovery) {
            rearrangeTime = 0f;
        }

        inPlayCardControl.RearrangePlayerInplay(rearrangeTime, battleCardViewList);
    }
}

/*
 * Lays out the enemy's in-play cards by handing the time and card list straight to the control.
 */
using UnityEngine;
using DG.Tweening;

public class EnemyInplayView : InPlayViewBase {
    public EnemyInplayView(GameObject gameObject) : base(gameObject) {
    }


    protected override void RearrangeInplay(float rearrangeTime) {
        inPlayCardControl.RearrangePlayerInplay(rearrangeTime, battleCardViewList);
    }
}

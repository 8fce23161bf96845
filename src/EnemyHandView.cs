/*
 * Lays out and animates the enemy's hand. Rearranging goes straight to an enemy hand control built
 * by CreateHandControl. ShuffleHand and AsyncTouchCard return effects that change the card list or
 * positions only when they are played, not when they are created. HandFocus and HandUnfocus run
 * the base effect first and then update frame-effect sorting orders. Those orders change only
 * while GameMgr reports admin watching.
 */
using UnityEngine;
using DG.Tweening;
using Cute;
using Wizard.Battle.View;
using System.Linq;
using Wizard.Battle.View.Vfx;


public class EnemyHandView : HandViewBase {

    public EnemyHandView(GameObject gameObject, BattleCamera battleCamera) : base(gameObject, battleCamera) {
    }

    protected override void RearrangeHand(float rearrangeTime, bool isNewReplayMoveTurn = false) {
        _handControl.RearrangeHand(rearrangeTime, _battleCardViewList, isNewReplayMoveTurn);
    }

    /// <summary>
    /// Returns an empty effect for admin. Otherwise, when played, it reorders the card list in
    /// place and re-lays it out with zero duration, so the shuffled order shows at once.
    /// </summary>
    public override VfxBase ShuffleHand() {
        if (GameMgr.GetIns().IsAdmin) {
            return NullVfx.GetInstance();
        }

        return InstantVfx.Create(() => {
            // GetMulliganセリフ中はカードをシャッフルする
            if (!GameMgr.GetIns().IsAdminWatch) {
                // Card names are hidden before shuffling except in admin watch, where they stay
                // visible.
                foreach (var c in _battleCardViewList) {
                    c.CardTemplate.HideNameLabel();
                }
            }

            _battleCardViewList.FisherYatesShuffle();

            RearrangeHand(0, false);
        });
    }


    public override VfxBase HandFocus() {
        // The sequence makes the sorting update run only after the base focus effect has finished,
        // so it reads the hand state left by that effect.
        return SequentialVfxPlayer.Create(
            base.HandFocus(),
            InstantVfx.Create(() => {
                SetEffectSortingOrderByHandState();
            })
        );
    }

    public override VfxBase HandUnfocus() {
        return SequentialVfxPlayer.Create(
            base.HandUnfocus(),
            InstantVfx.Create(() => {
                SetEffectSortingOrderByHandState();
            })
        );
    }

    /// <summary>
    /// Normal maps to order 0 and Focus to order 1. Any other state leaves the current orders
    /// unchanged.
    /// </summary>
    public void SetEffectSortingOrderByHandState() {
        HandControl.HandState handState = _handControl.GetHandState();
        switch (handState) {
            case HandControl.HandState.Normal:
                ChangeEffectSortingOrder(0);
                break;

            case HandControl.HandState.Focus:
                ChangeEffectSortingOrder(1);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Reads the enemy's hand from the battle manager rather than from this view's own list. Each
    /// card is wrapped separately, so one failing card does not stop the rest.
    /// </summary>
    private void ChangeEffectSortingOrder(int order) {
        if (GameMgr.GetIns().IsAdminWatch) {
            foreach (var handCard in BattleManagerBase.GetIns().BattleEnemy.HandCardList) {
                try {
                    for (int i = 0; i < handCard.BattleCardView.CardTemplate.FrameEffectHandRenderer.Count(); i++) {
                        handCard.BattleCardView.CardTemplate.FrameEffectHandRenderer[i].sortingOrder = order;
                    }
                }
                catch {
                    // TokenSet_01_14 フェイリャの本来のトークンと、差し替え後のトークンとは構成が異なりエラーが出る。カード詳細閲覧時の描画に支障が出ないため握りつぶす。
                }
            }
        }
    }

    /// <summary>
    /// Re-lays out the hand over WATCH_REARRANGE_TIME and waits that long. Then it moves the
    /// touched card 50 local units down, so a card at y 120 ends at y 70.
    /// </summary>
    public override VfxBase AsyncTouchCard(GameObject card) {
        var sequential = SequentialVfxPlayer.Create();

        sequential.Register(InstantVfx.Create(() => {
            RearrangeHand(WATCH_REARRANGE_TIME);
        }));

        sequential.Register(WaitVfx.Create(WATCH_REARRANGE_TIME));

        sequential.Register(InstantVfx.Create(() => {
            iTween.MoveTo(card, iTween.Hash(
                "y", card.transform.localPosition.y - 50,
                "time", WATCH_REARRANGE_TIME,
                "islocal", true,
                "easetype", iTween.EaseType.easeInOutQuad
            ));
        }));

        return sequential;
    }

    protected override HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera) {
        return new HandControlEnemy(handGameObject, battleCamera);
    }
}

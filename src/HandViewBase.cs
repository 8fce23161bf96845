/*
 * Keeps the hand's card views in an ordered list and leaves placing them to the subclass's
 * RearrangeHand, which the rearranging add, remove, hide and unhide methods call after changing
 * the list or a card's hidden flag. Subclasses also build the HandControl whose state and arrange
 * type the focus methods change. The focus effects do their work only when played, then wait
 * REARRANGE_TIME so the next sequential effect starts after the cards settle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 手札のビュー
/// 手札にあるカードのビューを手札の順に持ち、HandControl で並べる。拡大/縮小の切り替えは演出として返す。
/// </summary>
public abstract class HandViewBase
{
    /// <summary>手札を並べ直す時間</summary>
    protected const float REARRANGE_TIME = 0.3f;

    /// <summary>観戦・対戦相手のタッチで並べ直す時間</summary>
    protected const float WATCH_REARRANGE_TIME = 0.2f;

    protected readonly GameObject _gameObject;
    protected readonly HandControl _handControl;
    protected readonly List<IBattleCardView> _battleCardViewList = new List<IBattleCardView>();

    /// <summary>
    /// CreateHandControl is a virtual call from the base constructor, so the subclass's version
    /// runs before the subclass constructor body and cannot rely on fields that body sets; here
    /// both arguments are null.
    /// </summary>
    protected HandViewBase()
    {
        _handControl = CreateHandControl(null, null);
    }

    protected HandViewBase(GameObject gameObject, BattleCamera battleCamera)
    {
        _gameObject = gameObject;
        _handControl = CreateHandControl(gameObject, battleCamera);
    }

    protected abstract HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera);

    /// <summary>今のカードの並びで手札を並べ直す</summary>
    protected abstract void RearrangeHand(float rearrangeTime, bool isNewReplayMoveTurn = false);

    public HandControl GetHandControl()
    {
        return _handControl;
    }

    public virtual void SetClassBattleCardView(IBattleCardView classBattleCardView)
    {
    }

    /// <summary>カードを手札の右端に加えて並べ直す</summary>
    public virtual void AddCardToView(IBattleCardView cardViewToAdd, float deckRearrangeTime, bool isNewReplayMoveTurn = false)
    {
        // Appending first lets RearrangeHand see the card at the right end; only this path
        // forwards isNewReplayMoveTurn, while AddCardsToView rearranges with the default.
        AddCardToViewWithoutRearrange(cardViewToAdd);
        RearrangeHand(deckRearrangeTime, isNewReplayMoveTurn);
    }

    /// <summary>複数のカードを加えてから一度だけ並べ直す</summary>
    public virtual void AddCardsToView(IEnumerable<IBattleCardView> cardViewsToAdd, float deckRearrangeTime)
    {
        foreach (var cardView in cardViewsToAdd)
        {
            AddCardToViewWithoutRearrange(cardView);
        }
        // One rearrange for the whole batch, run even if every view was rejected as null or
        // already held.
        RearrangeHand(deckRearrangeTime);
    }

    public virtual void AddCardToViewWithoutRearrange(IBattleCardView cardViewToAdd)
    {
        // Null and already-held views are ignored, so a repeated add leaves the order unchanged
        // and each view holds one slot at most.
        if (cardViewToAdd == null || _battleCardViewList.Contains(cardViewToAdd))
        {
            return;
        }
        _battleCardViewList.Add(cardViewToAdd);
    }

    /// <summary>カードを手札から外して並べ直す</summary>
    public virtual void RemoveCardFromView(IBattleCardView cardViewToRemove, float deckRearrangeTime = REARRANGE_TIME)
    {
        RemoveCardFromViewWithoutRearrange(cardViewToRemove);
        RearrangeHand(deckRearrangeTime);
    }

    /// <summary>カードを手札から外す。手札の並べ直しの動き (位置・回転・拡縮) が残っていれば止める (場に出たカードを手札の向きと大きさに戻さない)</summary>
    public virtual void RemoveCardFromViewWithoutRearrange(IBattleCardView cardViewToRemove)
    {
        // The base add rejects null, so Remove(null) returns false and the short circuit keeps
        // GameObject from being read on a null view; tweens stop only for a card that was in the
        // hand.
        if (_battleCardViewList.Remove(cardViewToRemove) && cardViewToRemove.GameObject != null)
        {
            iTween.Stop(cardViewToRemove.GameObject);
        }
    }

    /// <summary>
    /// カードを手札に残したまま並びから外す (プレイ中・選択中のカード)
    /// </summary>
    public void HideCardFromView(IBattleCardView cardView)
    {
        if (cardView == null)
        {
            return;
        }
        // The view keeps its index in the list; what the flag does to placement is left to
        // RearrangeHand.
        cardView.isHiddenFromHandView = true;
        RearrangeHand(REARRANGE_TIME);
    }

    /// <summary>
    /// 並びから外したカードを元の位置に戻す
    /// </summary>
    public void UnhideCardFromView(IBattleCardView cardView, float rearrangeTime)
    {
        if (cardView == null)
        {
            return;
        }
        cardView.isHiddenFromHandView = false;
        RearrangeHand(rearrangeTime);
    }

    /// <summary>手札の並びを混ぜる (相手の手札を見分けられなくする)。自分の手札は混ぜない</summary>
    public virtual VfxBase ShuffleHand()
    {
        return NullVfx.GetInstance();
    }

    /// <summary>手札を拡大する</summary>
    public virtual VfxBase HandFocus()
    {
        return ChangeHandStateVfx(HandControl.HandState.Focus);
    }

    /// <summary>手札を縮小する</summary>
    public virtual VfxBase HandUnfocus()
    {
        return ChangeHandStateVfx(HandControl.HandState.Unfocus);
    }

    /// <summary>
    /// 今の状態のまま、設定の並べ方で手札を並べ直す
    /// </summary>
    public VfxBase FocusRearrangeHandHand()
    {
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() =>
            {
                _handControl.UpdateArrangeType();
                RearrangeHand(REARRANGE_TIME);
            }),
            WaitVfx.Create(REARRANGE_TIME));
    }

    /// <summary>
    /// 相手がカードにタッチしたことを見せる (観戦用)
    /// </summary>
    public virtual VfxBase AsyncTouchCard(GameObject card)
    {
        return NullVfx.GetInstance();
    }

    private VfxBase ChangeHandStateVfx(HandControl.HandState state)
    {
        // State change and rearrange run when the effect plays, not when it is created; the wait
        // equals the tween time passed to RearrangeHand.
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() =>
            {
                _handControl.SetHandState(state);
                RearrangeHand(REARRANGE_TIME);
            }),
            WaitVfx.Create(REARRANGE_TIME));
    }

    /// <summary>
    /// 手札に入ったカードの表面のメッシュを描かないようにする (裏向きのカードの中身を見せない)
    /// </summary>
    public static VfxBase CreateHideCardMeshesVfx(IEnumerable<BattleCardBase> cards)
    {
        // Copied at creation, so later changes to the caller's collection do not change the
        // targets; each card's view is read only when the effect plays.
        var targets = cards.ToList();
        return InstantVfx.Create(() =>
        {
            foreach (var card in targets)
            {
                var cardView = card.BattleCardView;
                if (cardView == null || cardView.GameObject == null || cardView.CardTemplate == null)
                {
                    continue;
                }
                // GetComponentsInChildren without arguments skips inactive objects, so renderers
                // under inactive children stay enabled.
                foreach (var renderer in cardView.CardTemplate.CardNormalTemp.GetComponentsInChildren<MeshRenderer>())
                {
                    renderer.enabled = false;
                }
            }
        });
    }
}

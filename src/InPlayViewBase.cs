/*
 * Holds the board's card views in slot order and turns that order into positions through
 * InPlayCardControl, while the subclass's RearrangeInplay does the moving. Adds append at the
 * right end and ignore null or repeated views; removals and Replacement keep the remaining order.
 * The Vfx methods change the list only when their effect plays, then wait for the rearrange time.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 場のビュー
/// 場に出ているカードのビューを場の順に持ち、InPlayCardControl で並べる。
/// </summary>
public abstract class InPlayViewBase
{
    /// <summary>場を並べ直す時間</summary>
    protected const float REARRANGE_TIME = 0.3f;

    protected readonly GameObject gameObject;
    protected readonly InPlayCardControl inPlayCardControl;
    protected readonly List<IBattleCardView> battleCardViewList = new List<IBattleCardView>();

    /// <summary>
    /// Without a GameObject, ToGlobal returns local positions unchanged and AttachCardView does
    /// nothing.
    /// </summary>
    protected InPlayViewBase()
    {
        inPlayCardControl = new InPlayCardControl(null);
    }

    protected InPlayViewBase(GameObject gameObject)
    {
        this.gameObject = gameObject;
        inPlayCardControl = new InPlayCardControl(gameObject);
    }

    /// <summary>今の並びで場を並べ直す</summary>
    protected abstract void RearrangeInplay(float rearrangeTime);

    /// <summary>カードを場の右端に加えて並べ直す</summary>
    public virtual void AddCardToView(IBattleCardView cardViewToAdd)
    {
        AddCardToViewWithoutRearrange(cardViewToAdd);
        RearrangeInplay(REARRANGE_TIME);
    }

    /// <summary>複数のカードを加えてから一度だけ並べ直す</summary>
    public virtual void AddCardsToView(IEnumerable<IBattleCardView> cardViewsToAdd)
    {
        foreach (var cardView in cardViewsToAdd)
        {
            AddCardToViewWithoutRearrange(cardView);
        }
        RearrangeInplay(REARRANGE_TIME);
    }

    private void AddCardToViewWithoutRearrange(IBattleCardView cardViewToAdd)
    {
        if (cardViewToAdd == null || battleCardViewList.Contains(cardViewToAdd))
        {
            return;
        }
        battleCardViewList.Add(cardViewToAdd);
    }

    /// <summary>カードを場から外して並べ直す</summary>
    public virtual void RemoveCardFromView(IBattleCardView cardViewToRemove, float deckRearrangeTime = REARRANGE_TIME)
    {
        // Rearranges only when the view was on the board, so removing an unknown card starts no
        // tweens.
        if (battleCardViewList.Remove(cardViewToRemove))
        {
            RearrangeInplay(deckRearrangeTime);
        }
    }

    /// <summary>複数のカードを場から外して並べ直す演出</summary>
    public VfxBase CreateRemoveCardsFromViewVfx(IEnumerable<IBattleCardView> cardViewsToRemove)
    {
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() =>
            {
                // cardViewsToRemove is enumerated when the effect plays, so a lazy sequence is
                // evaluated then; views not on the board are passed over by Remove.
                foreach (var cardView in cardViewsToRemove)
                {
                    battleCardViewList.Remove(cardView);
                }
                RearrangeInplay(REARRANGE_TIME);
            }),
            WaitVfx.Create(REARRANGE_TIME));
    }

    /// <summary>場の枠を別のカードに置き換える (変身など)。並べ直しはしない</summary>
    public void Replacement(IBattleCardView originalCardView, IBattleCardView newCardView)
    {
        // The new view takes the old one's index, so the other cards keep their slots; an absent
        // original leaves the list unchanged and the new view is not added.
        int index = battleCardViewList.IndexOf(originalCardView);
        if (index < 0)
        {
            return;
        }
        battleCardViewList[index] = newCardView;
    }

    /// <summary>一度だけ並べ直す演出</summary>
    public VfxBase OneTimeRearrangeInplay(float rearrangeTime)
    {
        return SequentialVfxPlayer.Create(
            InstantVfx.Create(() => RearrangeInplay(rearrangeTime)),
            WaitVfx.Create(rearrangeTime));
    }

    /// <summary>
    /// カードが場で置かれる (置かれている) 位置。場にないカードは右端に加わったときの位置。
    /// </summary>
    public Vector3 GetPositionInView(IBattleCardView cardView, bool isGlobal = false)
    {
        // Example: with two cards and a view not in the list, index becomes 2 and count 3, so x is
        // (2 - 1) * 220 = 220, where the card would land if added.
        int index = battleCardViewList.IndexOf(cardView);
        int count = battleCardViewList.Count;
        if (index < 0)
        {
            index = count;
            count++;
        }
        var position = inPlayCardControl.GetLocalPosition(index, count);
        return isGlobal ? inPlayCardControl.ToGlobal(position) : position;
    }

    /// <summary>場からあふれたカードの位置 (ローカル座標)</summary>
    public Vector3 GetPositionInOverflowList(int overflowIndex, bool isPlayer)
    {
        return inPlayCardControl.GetOverflowLocalPosition(overflowIndex, isPlayer);
    }

    /// <summary>カードを場のオブジェクトの子にする (ワールド座標は保つ)</summary>
    public void AttachCardView(IBattleCardView cardView)
    {
        if (gameObject == null || cardView == null || cardView.GameObject == null)
        {
            return;
        }
        // worldPositionStays true keeps the card where it is in the world while its local position
        // is recomputed under the board.
        cardView.GameObject.transform.SetParent(gameObject.transform, true);
    }
}

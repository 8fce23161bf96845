/*
 * Keeps the cards played while effects are running in a line of slots at one screen edge until
 * each is played. Added cards go to the end of the list, and iTween moves each to its slot. A slot
 * is a point between the derived class's top and bottom corners, with offsets that depend on the
 * aspect ratio, and the battle camera turns it into world space. Removing a card moves the rest up
 * a slot. The two flags on each card view record whether it is in the line and whether it has
 * reached its slot and may be played.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// プレイ待ちのビュー
/// 演出の途中に出されたカードは、画面の端 (自分は左、相手は右) に縦に並んで順番を待つ。
/// 上端と下端の位置は派生クラスがスクリーン座標で決め、カメラでワールド座標にする。
/// </summary>
public abstract class PlayQueueViewBase
{
    /// <summary>カードが待ちの位置に着くまでの時間</summary>
    protected const float QUEUE_MOVE_TIME = 0.3f;

    /// <summary>すぐにプレイされるカードを速く動かすときの時間</summary>
    protected const float ACCELERATE_REARRANGE_TIME = 0.2f;

    /// <summary>縦に並べる枠の数 (これを超えると枠が詰まる)</summary>
    private const int QUEUE_SLOT_COUNT = 5;

    /// <summary>
    /// Null when the parameterless constructor is used; GetSlotPosition then returns the screen
    /// coordinates unchanged.
    /// </summary>
    protected readonly BattleCamera _battleCamera;
    /// <summary>
    /// List order is play order, and a card's index is its slot index.
    /// </summary>
    private readonly List<IBattleCardView> _queue = new List<IBattleCardView>();

    protected PlayQueueViewBase()
    {
    }

    protected PlayQueueViewBase(BattleCamera battleCamera)
    {
        _battleCamera = battleCamera;
    }

    #region スクリーン座標系

    /// <summary>並びの上端のスクリーン座標 (z はカメラからの距離)</summary>
    protected abstract Vector3 ScreenTopCornerPosition { get; }

    /// <summary>並びの下端のスクリーン座標 (z はカメラからの距離)</summary>
    protected abstract Vector3 ScreenBottomCornerPosition { get; }

    protected abstract Vector3 GetScreenTopCornerOffset(float aspectRatio);

    protected abstract Vector3 GetScreenBottomCornerOffset(float aspectRatio);

    /// <summary>
    /// 画面の横長さの割合。4:3 以下で 0、16:9 以上で 1、その間は比例する。
    /// </summary>
    protected float CalculateAspectRatioMultiplier(float aspectRatio)
    {
        // Worked example: an aspect ratio of 1.5 gives (1.5 - 1.333) / (1.778 - 1.333) = 0.375.
        // Anything at or below 4:3 clamps to 0, and 2.0 clamps to 1.
        return Mathf.Clamp01((aspectRatio - 4f / 3f) / (16f / 9f - 4f / 3f));
    }

    /// <summary>CalculateAspectRatioMultiplier と足して 1 になる割合</summary>
    protected float CalculateInverseAspectRatioMultiplier(float aspectRatio)
    {
        return 1f - CalculateAspectRatioMultiplier(aspectRatio);
    }

    #endregion

    #region public

    public abstract VfxBase AddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue = false, bool isSelectTarget = false, bool isChoice = false, bool isChoiceBrave = false);

    public abstract VfxBase InstantAddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isChoice);

    /// <summary>
    /// The card as it is put into play: hasPut forces it into the queue, forMulliganFlag marks it
    /// as waiting for a target pick, isAugment as a choice that adds to the card.
    /// </summary>
    public VfxBase AddCardToViewVfx(IBattleCardView playedCardView, bool hasPut, bool forMulliganFlag, bool isAugment)
    {
        return AddCardToViewVfx(playedCardView, hasPut, forMulliganFlag, isAugment, false);
    }

    /// <summary>
    /// A card the opponent plays (playCard: it goes into the queue even when the queue would pass it by).
    /// </summary>
    public VfxBase AddCardToViewVfx(IBattleCardView playedCardView, bool playCard)
    {
        // Forwards to the abstract overload with the target, choice and brave flags all false.
        return AddCardToViewVfx(playedCardView, playCard, false, false, false);
    }

    /// <summary>待っているカードの数</summary>
    public int QueueCount()
    {
        return _queue.Count;
    }

    public bool IsCardInQueue(IBattleCardView cardView)
    {
        return _queue.Contains(cardView);
    }

    /// <summary>
    /// プレイされたカードを待ちから外し、残りを詰める
    /// </summary>
    public virtual void RemoveCardFromView(IBattleCardView cardViewToRemove, bool keepLayer = false)
    {
        if (cardViewToRemove == null)
        {
            return;
        }
        _queue.Remove(cardViewToRemove);
        cardViewToRemove._hasCardEnteredPlayQueue = false;
        cardViewToRemove._isCardQueuedToBePlayed = false;
        // Runs even when the card was not in the list; the remaining cards glide to the slots of
        // their new indexes.
        RearrangeQueue(QUEUE_MOVE_TIME);
    }

    /// <summary>
    /// 動きを止めてカードを待ちから外す (キャンセルなど)
    /// </summary>
    public virtual void ForceRemoveCardFromView(IBattleCardView cardViewToRemove)
    {
        if (cardViewToRemove == null)
        {
            return;
        }
        if (cardViewToRemove.GameObject != null)
        {
            // Stops the card's running tween, or it would keep heading for its old slot.
            iTween.Stop(cardViewToRemove.GameObject);
        }
        _queue.Remove(cardViewToRemove);
        cardViewToRemove._hasCardEnteredPlayQueue = false;
        cardViewToRemove._isCardQueuedToBePlayed = false;
        // A time of zero sets the remaining cards straight onto their slots, with no tween.
        RearrangeQueue(0f);
    }

    /// <summary>待っているカードをすべて外す</summary>
    public void ForceClearPlayQueue()
    {
        // Iterates over a copy, because ForceRemoveCardFromView removes from _queue during the
        // loop.
        foreach (var cardView in _queue.ToArray())
        {
            ForceRemoveCardFromView(cardView);
        }
    }

    #endregion

    protected abstract BattlePlayerBase BattlePlayerBase { get; }

    /// <summary>すぐにプレイされるカードを回すときの角度</summary>
    protected abstract float RotationAmount { get; }

    /// <summary>
    /// 待ちに並べずすぐにプレイするか (強制的に並べるときと、すでに待っているカードがあるときは並べる)
    /// </summary>
    protected virtual bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
    {
        // Example: with nothing waiting and no force, the card is played at once; with one card
        // waiting, it lines up behind it.
        return !forceCardIntoPlayQueue && _queue.Count == 0;
    }

    /// <summary>
    /// プレイされたカードの手札用の枠の光を消し、カードが出た音を鳴らす
    /// </summary>
    protected void PlayPlayedCardEffect(IBattleCardView playedCardView)
    {
        playedCardView.ShowInHandFrameEffect(false);
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1, false);
    }

    /// <summary>
    /// カードを待ちの最後に加え、その枠へ動かし始める
    /// </summary>
    protected void AddCardToQueue(IBattleCardView playedCardView)
    {
        // A card already waiting is not added a second time.
        if (!_queue.Contains(playedCardView))
        {
            _queue.Add(playedCardView);
        }
        playedCardView._hasCardEnteredPlayQueue = true;
        playedCardView._isCardQueuedToBePlayed = false;
        MoveToSlot(playedCardView, _queue.Count - 1, QUEUE_MOVE_TIME);
    }

    /// <summary>
    /// カードが待ちの枠に着くまで待つ演出。着いたらプレイできる印を付ける。
    /// </summary>
    protected VfxBase WaitUntilCardIsInQueueVfx(IBattleCardView playedCardView)
    {
        return SequentialVfxPlayer.Create(
            WaitVfx.Create(QUEUE_MOVE_TIME),
            InstantVfx.Create(() =>
            {
                // The card may have been removed or played during the wait, so it is marked ready
                // only if it is still in the list.
                if (IsCardInQueue(playedCardView))
                {
                    playedCardView._isCardQueuedToBePlayed = true;
                }
            }));
    }

    private void RearrangeQueue(float time)
    {
        for (int i = 0; i < _queue.Count; i++)
        {
            MoveToSlot(_queue[i], i, time);
        }
    }

    private void MoveToSlot(IBattleCardView cardView, int index, float time)
    {
        if (cardView.GameObject == null)
        {
            return;
        }
        var position = GetSlotPosition(index);
        // Stops any earlier tween so that two moves never pull the card at once.
        iTween.Stop(cardView.GameObject);
        if (time > 0f)
        {
            iTween.MoveTo(cardView.GameObject, iTween.Hash(
                "position", position,
                "time", time,
                "easetype", iTween.EaseType.easeOutQuad
            ));
        }
        else
        {
            cardView.Transform.position = position;
        }
    }

    /// <summary>
    /// index 番目の枠のワールド座標 (上端から下端へ等間隔)
    /// </summary>
    private Vector3 GetSlotPosition(int index)
    {
        // A zero screen height would divide by zero, so 16:9 is used in its place.
        float aspectRatio = Screen.height > 0 ? (float)Screen.width / Screen.height : 16f / 9f;
        var top = ScreenTopCornerPosition + GetScreenTopCornerOffset(aspectRatio);
        var bottom = ScreenBottomCornerPosition + GetScreenBottomCornerOffset(aspectRatio);
        // Example: index 2 gives 2 / 4 = 0.5, halfway between top and bottom. Index 4 and above
        // clamp to 1, so the fifth card and any later ones share the bottom slot.
        float rate = Mathf.Clamp01((float)index / (QUEUE_SLOT_COUNT - 1));
        var screenPosition = Vector3.Lerp(top, bottom, rate);
        if (_battleCamera == null || _battleCamera.Camera == null)
        {
            return screenPosition;
        }
        return _battleCamera.Camera.ScreenToWorldPoint(screenPosition);
    }
}

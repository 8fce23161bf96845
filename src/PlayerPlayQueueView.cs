/*
 * Player-side play-queue view, anchored to the left screen edge, that builds the sequence shown
 * when the local player plays a card. Outside recovery, the card is first turned to the battle
 * rotation. Cards played instantly, or as choices, get a focus step and are flagged for play.
 * Other cards are readied and added to the queue at once, while the chain is built, and the chain
 * then waits for them. Spectating changes how cards are readied and restores layer 10 on removal.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class PlayerPlayQueueView : PlayQueueViewBase
{
    public PlayerPlayQueueView(BattleCamera battleCamera)
        : base(battleCamera)
    {
    }


    #region スクリーン座標系

    protected override Vector3 ScreenTopCornerPosition
    {
        get
        {
            // x = 0 puts both corners on the left edge. The z values match the enemy view.
            return new Vector3(0, Screen.height, 1.35f);
        }
    }


    protected override Vector3 ScreenBottomCornerPosition
    {
        get
        {
            return new Vector3(0, 0, 1.55f);
        }
    }


    protected override Vector3 GetScreenTopCornerOffset(float aspectRatio)
    {
        // Same height formula as the enemy view, but pointing right. With multipliers of 1 and 0,
        // the offset is (220, −200, 0).
        var height = 200f * CalculateAspectRatioMultiplier(aspectRatio) + 50f * CalculateInverseAspectRatioMultiplier(aspectRatio);
        var screenTopCornerOffset = new Vector3(220f, -height, 0f);
        return screenTopCornerOffset;
    }


    protected override Vector3 GetScreenBottomCornerOffset(float aspectRatio)
    {
        // With multipliers of 1 and 0, this gives (140, 50, 0).
        var height = 50f * CalculateInverseAspectRatioMultiplier(aspectRatio) + 50f * CalculateAspectRatioMultiplier(aspectRatio);
        var screenBottomCornerOffset = new Vector3(140f, height, 0f);
        return screenBottomCornerOffset;
    }

    #endregion

    #region public

    public override VfxBase AddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice, bool isChoiceBrave = false)
    {
        var useCardVfx = SequentialVfxPlayer.Create();

        // In recovery, only the rotation and the effect are skipped. The queue logic below still
        // runs, unlike the enemy view, which returns the empty effect.
        if (!BattleManagerBase.GetIns().IsRecovery)
        {
            useCardVfx.Register(InstantVfx.Create(
                    () => {
                        playedCardView.Transform.rotation = Quaternion.Euler(Global.CARD_BATTLE_ROTATION);
                        if (!isChoiceBrave)
                        {
                            this.PlayPlayedCardEffect(playedCardView);
                        }
                    })
            );
        }

        // A choice play takes the focus path even when the card would otherwise be queued.
        if (IsCardPlayedInstantly(forceCardIntoPlayQueue) || isChoice)
        {
            // iTween.Stop runs at build time, halting any tweens on the card before the focus step
            // moves it.
            if (playedCardView.GameObject != null)
            {
                iTween.Stop(playedCardView.GameObject);
            }

            useCardVfx.Register(InstantVfx.Create(
                () => {
                    this.BattlePlayerBase.ClassInformationUIController.SetInCardFocus(true);
                    this.BattlePlayerBase.ClassInformationUIController.HideOtherInfomation();
                }));
            // The focus step gets RotationAmount (−360) and 0.5; the instant variant passes
            // ACCELERATE_REARRANGE_TIME instead.
            useCardVfx.Register(new PlayerSummonCardFocusVfx(playedCardView, this.RotationAmount, .5f));
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    playedCardView._isCardQueuedToBePlayed = true;
                }));
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    this.BattlePlayerBase.ClassInformationUIController.SetInCardFocus(false);
                }));
        }
        else
        {
            // ready card
            if (GameMgr.GetIns().IsWatchBattle)
            {
                // When spectating, the card is moved under the cut-in container on layer 31 with
                // its wrap object briefly deactivated. Its cost animations are reset, and for unit
                // cards its offense and life animations too. Otherwise SetCutInLayerNormalObject
                // readies it.
                playedCardView.CardWrapObject.SetActive(false);
                playedCardView.Transform.parent = BattleManagerBase.GetIns().CutInContainer.transform;
                MotionUtils.SetLayerAll(playedCardView.GameObject, 31);
                playedCardView.CardWrapObject.SetActive(true);
                playedCardView.InitCostViewAnim();

                var unitCard = playedCardView as UnitBattleCardView;
                if (unitCard != null)
                {
                    unitCard.InitOffenseViewAnim();
                    unitCard.InitLifeViewAnim();
                }
            }
            else
            {
                playedCardView.SetCutInLayerNormalObject();
            }

            // AddCardToQueue runs now, while the chain is built, rather than as a registered step;
            // only the wait is deferred.
            this.AddCardToQueue(playedCardView);
            useCardVfx.Register(this.WaitUntilCardIsInQueueVfx(playedCardView));

            useCardVfx.Register(InstantVfx.Create(() =>
            {
                this.BattlePlayerBase.ClassInformationUIController.HideOtherInfomation();
            }));
        }

        return useCardVfx;
    }

    public override VfxBase InstantAddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isChoice)
    {
        var useCardVfx = SequentialVfxPlayer.Create();

        if (!BattleManagerBase.GetIns().IsRecovery)
        {
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    playedCardView.Transform.rotation = Quaternion.Euler(Global.CARD_BATTLE_ROTATION);
                }));
        }

        // The instant variant changes neither the played-card effect nor the class information UI.
        if (IsCardPlayedInstantly(forceCardIntoPlayQueue) || isChoice)
        {
            iTween.Stop(playedCardView.GameObject);
            useCardVfx.Register(new PlayerSummonCardFocusVfx(playedCardView, this.RotationAmount, ACCELERATE_REARRANGE_TIME));
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    playedCardView._isCardQueuedToBePlayed = true;
                }));
        }
        else
        {
            this.AddCardToQueue(playedCardView);
            useCardVfx.Register(this.WaitUntilCardIsInQueueVfx(playedCardView));
        }

        return useCardVfx;
    }

    #endregion

    protected override BattlePlayerBase BattlePlayerBase => BattleManagerBase.GetIns().BattlePlayer;
    protected override float RotationAmount => -360f;

    protected override bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
    {
        // Beyond the base rule, a card counts as played instantly only while VfxMgr.IsEnd is true.
        // Otherwise it goes through the queue.
        return base.IsCardPlayedInstantly(forceCardIntoPlayQueue) && BattleManagerBase.GetIns().VfxMgr.IsEnd;
    }

    public override void RemoveCardFromView(IBattleCardView cardViewToRemove, bool keepLayer = false)
    {
        // keepLayer is not passed on; the layer is reset to 10 only when spectating and keepLayer
        // is false.
        base.RemoveCardFromView(cardViewToRemove, keepLayer: false);

        if (GameMgr.GetIns().IsWatchBattle && !keepLayer)
        {
            MotionUtils.SetLayerAll(cardViewToRemove.GameObject,
                                    10);
        }
    }

    public override void ForceRemoveCardFromView(IBattleCardView cardViewToRemove)
    {
        base.ForceRemoveCardFromView(cardViewToRemove);

        // Force removal resets the layer to 10 only when spectating.
        if (GameMgr.GetIns().IsWatchBattle)
        {
            MotionUtils.SetLayerAll(cardViewToRemove.GameObject,
                                    10);
        }
    }
}

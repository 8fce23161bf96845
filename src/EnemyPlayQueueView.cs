/*
 * Enemy-side play-queue view, anchored to the right screen edge, that builds the sequence shown
 * when the opponent plays a card. The played card is focused for 0.5 s. It is then either flagged
 * for immediate play, or moved into the cut-in container on layer 31, queued and waited on. The
 * class information UI stays in card-focus mode throughout. Removing a card returns its objects to
 * layer 10. During recovery, both add methods return the shared empty effect.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class EnemyPlayQueueView : PlayQueueViewBase
{
    public EnemyPlayQueueView(BattleCamera battleCamera)
        : base(battleCamera)
    {
    }


    #region スクリーン座標系

    /// <summary>
    /// x = Screen.width puts both corners on the right edge, mirroring the player view's x = 0. The
    /// top corner uses z 1.35 and the bottom corner 1.55.
    /// </summary>
    protected override Vector3 ScreenTopCornerPosition
    {
        get
        {
            return new Vector3(Screen.width, Screen.height, 1.35f);
        }
    }


    protected override Vector3 ScreenBottomCornerPosition
    {
        get
        {
            return new Vector3(Screen.width, 0, 1.55f);
        }
    }


    protected override Vector3 GetScreenTopCornerOffset(float aspectRatio)
    {
        // The drop blends 200 and 50 by the two aspect-ratio multipliers. With multipliers of 1
        // and 0, the offset is (−220, −200, 0): left of and below the top-right corner.
        var height = 200f * CalculateAspectRatioMultiplier(aspectRatio) + 50f * CalculateInverseAspectRatioMultiplier(aspectRatio);
        var screenTopCornerOffset = new Vector3(-220f, -height, 0f);
        return screenTopCornerOffset;
    }


    protected override Vector3 GetScreenBottomCornerOffset(float aspectRatio)
    {
        // Rises by 50 times the sum of both multipliers. With multipliers of 1 and 0, the offset
        // is (−140, 50, 0).
        var height = 50f * CalculateInverseAspectRatioMultiplier(aspectRatio) + 50f * CalculateAspectRatioMultiplier(aspectRatio);
        var screenBottomCornerOffset = new Vector3(-140f, height, 0f);
        return screenBottomCornerOffset;
    }

    #endregion

    #region public

    public override void RemoveCardFromView(IBattleCardView cardViewToRemove, bool keepLayer = false)
    {
        // The base always receives keepLayer false; the caller's flag only decides whether the
        // layer is reset to 10 here.
        base.RemoveCardFromView(cardViewToRemove, keepLayer: false);

        if (!keepLayer)
        {
            MotionUtils.SetLayerAll(cardViewToRemove.GameObject,
                                    10);
        }
    }

    public override void ForceRemoveCardFromView(IBattleCardView cardViewToRemove)
    {
        base.ForceRemoveCardFromView(cardViewToRemove);

        // Force removal always resets the card's objects to layer 10.
        MotionUtils.SetLayerAll(cardViewToRemove.GameObject,
                                10);
    }

    public override VfxBase AddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice, bool isChoiceBrave = false)
    {
        if (BattleManagerBase.GetIns().IsRecovery)
        {
            return NullVfx.GetInstance();
        }

        var useCardVfx = SequentialVfxPlayer.Create();

        // The played-card effect plays only in admin-watch mode, and not for a choice-brave play.
        if (GameMgr.GetIns().IsAdminWatch && !isChoiceBrave)
        {
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    this.PlayPlayedCardEffect(playedCardView);
                }));
        }

        // Card focus is switched on before the focus step and switched off at the very end, on
        // both branches.
        useCardVfx.Register(InstantVfx.Create(
            () => {
                this.BattlePlayerBase.ClassInformationUIController.SetInCardFocus(true);
                this.BattlePlayerBase.ClassInformationUIController.HideOtherInfomation();
            }));
        useCardVfx.Register(new EnemySummonCardFocusVfx(playedCardView, SUMMON_CARD_FOCUS_TIME: .5f, isSelectTarget: isSelectTarget));

        // For the enemy this defers entirely to the base rule.
        if (IsCardPlayedInstantly(forceCardIntoPlayQueue))
        {
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    playedCardView._isCardQueuedToBePlayed = true;
                }));
        }
        else
        {
            // The wrap object is deactivated while the card is reparented under the cut-in
            // container and moved to layer 31, then reactivated.
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    // ready card
                    playedCardView.CardWrapObject.SetActive(false);
                    playedCardView.Transform.parent = BattleManagerBase.GetIns().CutInContainer.transform;
                    MotionUtils.SetLayerAll(playedCardView.GameObject,
                                            31);
                    playedCardView.CardWrapObject.SetActive(true);
                }));

            useCardVfx.Register(InstantVfx.Create(
                () => {
                    this.AddCardToQueue(playedCardView);
                }));

            // The chain waits here until the card has reached its queue slot.
            useCardVfx.Register(this.WaitUntilCardIsInQueueVfx(playedCardView));
        }

        useCardVfx.Register(InstantVfx.Create(
            () => {
                this.BattlePlayerBase.ClassInformationUIController.SetInCardFocus(false);
            }));

        return useCardVfx;
    }

    public override VfxBase InstantAddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isChoice)
    {
        if (BattleManagerBase.GetIns().IsRecovery)
        {
            return NullVfx.GetInstance();
        }

        var useCardVfx = SequentialVfxPlayer.Create();
        // Same flow as AddCardToViewVfx, but with zero focus time, no target selection, no
        // played-card effect and no class information UI changes.
        useCardVfx.Register(new EnemySummonCardFocusVfx(playedCardView, SUMMON_CARD_FOCUS_TIME: 0, isSelectTarget: false));
        if (IsCardPlayedInstantly(forceCardIntoPlayQueue))
        {
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    playedCardView._isCardQueuedToBePlayed = true;
                }));
        }
        else
        {
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    // ready card
                    playedCardView.CardWrapObject.SetActive(false);
                    playedCardView.Transform.parent = BattleManagerBase.GetIns().CutInContainer.transform;
                    MotionUtils.SetLayerAll(playedCardView.GameObject,
                                            31);
                    playedCardView.CardWrapObject.SetActive(true);
                }));
            useCardVfx.Register(InstantVfx.Create(
                () => {
                    this.AddCardToQueue(playedCardView);
                }));
            useCardVfx.Register(this.WaitUntilCardIsInQueueVfx(playedCardView));
        }

        return useCardVfx;
    }

    #endregion

    protected override BattlePlayerBase BattlePlayerBase => BattleManagerBase.GetIns().BattleEnemy;
    /// <summary>
    /// Positive here, while the player view uses −360.
    /// </summary>
    protected override float RotationAmount => 360f;

    protected override bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
    {
        return base.IsCardPlayedInstantly(forceCardIntoPlayQueue);
    }
}

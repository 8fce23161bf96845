/*
 * A play-queue view that does nothing. Its corner positions and offsets are all zero, both add
 * methods return the shared empty effect, removal does nothing, and every card counts as played
 * instantly. The camera argument is not used.
 */
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NullPlayQueueView : PlayQueueViewBase
{
    public NullPlayQueueView(BattleCamera battleCamera)
    {

    }

    #region スクリーン座標系

    protected override Vector3 ScreenTopCornerPosition
    {
        get
        {
            return Vector3.zero;
        }
    }


    protected override Vector3 ScreenBottomCornerPosition
    {
        get
        {
            return Vector3.zero;
        }
    }


    protected override Vector3 GetScreenTopCornerOffset(float aspectRatio)
    {
        return Vector3.zero;
    }


    protected override Vector3 GetScreenBottomCornerOffset(float aspectRatio)
    {
        return Vector3.zero;
    }

    #endregion

    #region public

    public override VfxBase AddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isSelectTarget, bool isChoice, bool isChoiceBrave = false)
    {
        return NullVfx.GetInstance();
    }

    public override VfxBase InstantAddCardToViewVfx(IBattleCardView playedCardView, bool forceCardIntoPlayQueue, bool isChoice)
    {
        return NullVfx.GetInstance();
    }

    public override void RemoveCardFromView(IBattleCardView cardViewToRemov, bool keepLayer = false)
    {

    }

    #endregion


    /// <summary>
    /// Always true, regardless of forceCardIntoPlayQueue.
    /// </summary>
    protected override bool IsCardPlayedInstantly(bool forceCardIntoPlayQueue)
    {
        return true;
    }

    /// <summary>
    /// Points at the local player, with zero rotation.
    /// </summary>
    protected override BattlePlayerBase BattlePlayerBase => BattleManagerBase.GetIns().BattlePlayer;
    protected override float RotationAmount => 0;
}

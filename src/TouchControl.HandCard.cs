using System.Linq;
using Wizard.Battle.Touch;

/// <summary>
/// The player's hand card under the finger: it is lifted to be played, put back in its hand
/// slot, set for play (SetCardProcessor), or its detail opens.
/// </summary>
public partial class TouchControl
{
    /// <summary>The held hand card starts moving with the finger, to be played.</summary>
    public void WillPlayCardFromHand(bool isEffectAndSoundOn)
    {
        if (_hitCard != null && _hitCard.IsInHand)
            BattlePlayer.PlayerBattleView.MoveCardStart(_hitCard, isEffectAndSoundOn);
    }

    /// <summary>The moving hand card goes back to its hand slot.</summary>
    public void StopMovingHandCard(BattleCardBase card)
    {
        BattlePlayer.PlayerBattleView.CancelCardDrag(card);
    }

    /// <summary>The card is set for play: its select skills decide the steps that follow. A card the rules refuse (too few PP) goes back to the hand.</summary>
    public ITouchProcessor CreateSetCardProcessor(BattleCardBase card)
    {
        if (!BattlePlayer.CanPlay(card))
        {
            StopMovingHandCard(card);
            return null;
        }
        var gameMgr = GameMgr.GetIns();
        var inputMgr = gameMgr != null ? gameMgr.GetInputMgr() : null;
        return new SetCardProcessor(_battleMgr, card, card.GetSelectTypeSkill(false).ToList(), _prediction, CreateSkillTargetSelectTouchProcessorFunc(inputMgr));
    }

    /// <summary>The hand card's detail opens, on the right side of the screen unless isLeftSide.</summary>
    public void StartOpenHandDetail(BattleCardBase card, bool isLeftSide)
    {
        _battleMgr.DetailMgr.DetailPanelControl.SetScreenPosition(!isLeftSide);
        BattlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, card, DetailPanelControl.ShowRequest.NORMAL);
    }
}

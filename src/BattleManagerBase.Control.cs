using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The battle as the screen controls it: paused (nothing moves, a gesture in progress ends) and
/// resumed, the window's focus, the opponent's resources loaded before the opening.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>Set while the battle is paused: effects and phases wait.</summary>
    public bool IsPaused { get; private set; }

    /// <summary>Whether the game window has the focus (the battle scene keeps it up to date).</summary>
    public bool HasFocus { get; set; } = true;

    /// <summary>Whether the player ended the battle by retiring.</summary>
    public bool IsPlayerRetire
    {
        get { return BattlePlayer != null && BattlePlayer.Lose == BattlePlayerBase.LoseReason.Retire; }
    }

    /// <summary>Pauses the battle: the gesture in progress ends and the card set waiting for targets goes back.</summary>
    public void Pause()
    {
        IsPaused = true;
        if (TouchControl != null)
        {
            TouchControl.SelectCancelActCard();
            TouchControl.ForceEnd();
        }
    }

    public void Resume()
    {
        IsPaused = false;
    }

    /// <summary>
    /// Loads what the opponent's side shows (the images of its cards) before the opening; the
    /// returned effect ends when all is loaded.
    /// </summary>
    public VfxBase LoadOpponentObjects()
    {
        if (BattleResourceMgr == null || BattleEnemy == null)
            return NullVfx.GetInstance();
        var cards = BattleEnemy.HandCardList.Concat(BattleEnemy.DeckCardList)
            .GroupBy(c => c.CardId).Select(g => g.First()).ToList();
        // The battle's effects run the loading; the caller (BattleControl) waits for its end.
        var vfx = VfxChain.Of(cards.Select(c => BattleResourceMgr.LoadCardImageMaterial(c.CardId, !c.IsUnit, false)).ToList());
        VfxMgr.RegisterSequentialVfx(vfx);
        return vfx;
    }
}

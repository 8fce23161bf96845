using System.Collections.Generic;

/// <summary>
/// What a network battle needs to rebuild its board from recorded data: the seeded generators
/// that change card indexes the way the server did, fresh card views and idle leaders.
/// </summary>
public partial class NetworkBattleManagerBase
{
    /// <summary>A 32-bit xorshift generator: the same seed gives the same sequence on every side.</summary>
    public class XorShift
    {
        private uint _state;

        public XorShift(int seed)
        {
            _state = seed != 0 ? (uint)seed : 2463534242u;
        }
    }

    /// <summary>Changes the indexes of this side's cards (null until CreateXorShift).</summary>
    public XorShift IdxChangeRandom { get; private set; }

    /// <summary>Changes the indexes of the opponent's cards (null when the opponent has no seed).</summary>
    public XorShift OppoIdxChangeRandom { get; private set; }

    /// <summary>Seeds the index changes of both sides; a negative seed leaves that side without one.</summary>
    protected void CreateXorShift(int idxChangeSeed, int oppoIdxChangeSeed)
    {
        IdxChangeRandom = idxChangeSeed >= 0 ? new XorShift(idxChangeSeed) : null;
        OppoIdxChangeRandom = oppoIdxChangeSeed >= 0 ? new XorShift(oppoIdxChangeSeed) : null;
    }

    /// <summary>
    /// Puts each card's view back to its template and shows the card's rebuilt attack, life, cost
    /// and name.
    /// </summary>
    protected void RecreateCardViews(List<BattleCardBase> cards)
    {
        foreach (var card in cards)
        {
            var view = card.BattleCardView;
            if (view == null)
                continue;
            view.ResetTemplate();
            view.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay, isRecovery: true);
        }
    }

    /// <summary>Both leaders stand idle again after the rebuilt board.</summary>
    protected void ResetLeaderAnimation(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
    {
        foreach (var side in new BattlePlayerBase[] { battlePlayer, battleEnemy })
        {
            var view = side != null && side.Class != null ? side.Class.ClassBattleCardView : null;
            if (view == null || view.ClassCharacter == null)
                continue;
            view.ClassCharacter.ResetMotion();
            view.ClassCharacter.SetRecovery(false);
        }
    }
}

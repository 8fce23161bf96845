/*
 * Discards targets from both sides by recording them in discard lists and then destroying them.
 * Start splits targets by side and adds each side's cards to that side's SkillDiscards. It bumps
 * the per-turn discard count and logs both sides. It then passes all targets to a single DESTROY
 * call.
 */
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_discard : SkillBase
{
    /// <summary>
    /// Beyond base.ShowSideLog, any one of admin mode, a player-owned card or an owner card outside
    /// the cemetery shows the log.
    /// </summary>
    public override bool ShowSideLog =>
        base.ShowSideLog && (GameMgr.GetIns().IsAdmin || SkillPrm.ownerCard.IsPlayer || !SkillPrm.ownerCard.IsInCemetery);

    public Skill_discard(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }
    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targetCardsList = parameter.targetCards.Where(c => c.IsPlayer == SkillPrm.selfBattlePlayer.IsPlayer).ToList();
        var opponentTargetCardsList = parameter.targetCards.Where(c => c.IsPlayer == SkillPrm.opponentBattlePlayer.IsPlayer).ToList();
        // 捨てたカードの置き場に追加
        SkillPrm.selfBattlePlayer.SkillDiscards.AddRange(targetCardsList);
        SkillPrm.opponentBattlePlayer.SkillDiscards.AddRange(opponentTargetCardsList);
        // Only own-side cards enter DiscardedCardList and FusionIngredientAndDiscardedCardList;
        // opponent cards reach only the opponent's SkillDiscards.
        SkillPrm.selfBattlePlayer.DiscardedCardList.AddRange(targetCardsList);
        SkillPrm.selfBattlePlayer.FusionIngredientAndDiscardedCardList.AddRange(targetCardsList);

        // The count rises once per activation with at least one own discard, not per card:
        // discarding three cards adds one.
        if (targetCardsList.Count > 0)
        {
            BattlePlayerBase battlePlayer = SkillPrm.ownerCard.SelfBattlePlayer;
            // Entries are keyed by turn number and whose turn it is; the first discard of a turn
            // adds an entry of 1, and later ones increment it.
            var discardCount = battlePlayer.GameSkillDiscardCountList.FirstOrDefault(t => t.IsSelfTurn == battlePlayer.IsSelfTurn && t.Turn == battlePlayer.Turn);
            if (discardCount != null)
            {
                discardCount.Increment();
            }
            else
            {
                battlePlayer.GameSkillDiscardCountList.Add(new TurnAndIntValue(1, battlePlayer.Turn, battlePlayer.IsSelfTurn));
            }
        }

        if (IsBattleLog)
        {
            BattleLogManager.GetInstance().AddLogSkillDiscard(targetCardsList, SkillPrm.selfBattlePlayer.IsPlayer, this);
            BattleLogManager.GetInstance().AddLogSkillDiscard(opponentTargetCardsList, SkillPrm.opponentBattlePlayer.IsPlayer, this);
        }

        // Adds the owner card when it discarded itself; otherwise SingleOrDefault's default null
        // is added.
        SkillPrm.selfBattlePlayer.SelfDiscardList.Add(targetCardsList.SingleOrDefault(s => s == SkillPrm.ownerCard));

        // Both sides' targets are passed to DESTROY; each card is destroyed by its own side.
        return VfxWithLoading.Create(SkillPrm.selfBattlePlayer.CardManagement(targetCardsList.Concat(opponentTargetCardsList).ToList(), parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, UsedRandom, skillBase: this));
    }
}

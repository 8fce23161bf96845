/*
 * Destroys the skill's targets that are not in the deck. The skill effect plays first, and the
 * destruction effects play after it. Each card is flagged and destroyed through its own player,
 * and those effects run in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_destroy : SkillBase
{
    protected List<BattleCardBase> TargetList;
    public override bool IsTargetIndicate => false;

    public Skill_destroy(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        // Cards in the deck are dropped; TargetList keeps the rest for the loop and the log.
        TargetList = parameter.targetCards.Where(s => !s.IsInDeck).ToList();

        var vfxPlayer = ParallelVfxPlayer.Create();

        // The replay's record opens the skill's destroy step, which takes the cards destroyed now.
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnSkillDestroyOrBanish(SkillPrm.ownerCard, IsBurialRite, false);

        foreach (BattleCardBase target in TargetList)
        {
            // The flag is set before DESTROY runs, so it is already on the card while it is
            // processed.
            target.FlagCardAsDestroyedBySkill();

            // Using the target's own player means opponent cards are destroyed by the opponent's
            // side.
            vfxPlayer.Register(target.SelfBattlePlayer.CardManagement(
                target,
                parameter.skillProcessor,
                BattlePlayerBase.CARD_MANAGEMENT.DESTROY,
                UsedRandom,
                attackedDir: null,
                skillOwner: null,
                skillBase: this));
        }

        if (IsBattleLog)
            BattleLogManager.GetInstance().AddLogSkillDeath(TargetList.Where(c => c.IsDead).ToList(), this);

        // =============================
        // エフェクト演出
        // =============================

        var effectPlayer = VfxWithLoadingSequential.Create();

        effectPlayer.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, TargetList, false, true, false));
        // Sequential order: the skill effect loads and plays, then the parallel destructions.
        effectPlayer.RegisterToMainVfx(vfxPlayer);

        return effectPlayer;
    }
}

/*
 * Grants each target card attack-by-life status for the type set in the skill's option, adds a
 * buff to the card, and takes both back when the skill stops or the card loses the skill. Start
 * records every grant in buffInfoContainer, and Stop walks that list to deprive the status and
 * remove each buff, then empties it. The one-time lose handler removes only its own entry, so a
 * later Stop skips that card.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

public class Skill_attack_by_life : SkillBase
{
    public const string OPTION_ATTACK = "attack";
    public const string OPTION_BE_ATTACKED = "be_attacked";

    public Skill_attack_by_life(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {

    }

    /// <summary>
    /// Read fresh on each access. When the option has no type entry, OPTION_NULL goes to the grant
    /// call unchanged.
    /// </summary>
    public string type { get { return OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, OPTION_NULL); } }
    
    public override VfxWithLoading Start(CallParameter parameter)
    {
        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();

        foreach (var targetCard in parameter.targetCards)
        {
            var vfxBase = targetCard.SkillApplyInformation.GiveAttackByLife(type);

            var buffInfo = AddBuffInfoIfNeeded(targetCard, null);
            buffInfoContainer.Add(new BuffInfoContainer(targetCard, buffInfo));
            // The entry just added is passed in so the lose handler can later remove this exact
            // entry.
            SetOnLoseEvent(targetCard, buffInfo, buffInfoContainer[buffInfoContainer.Count - 1]);

            vfx.Register(vfxBase);

            // Set only when there is at least one target. With no targets it keeps its earlier
            // value.
            IsActivity = true;
        }

        VfxWithLoadingSequential newVfx = VfxWithLoadingSequential.Create();
        newVfx.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        // Combines the skill effect with the parallel per-card status effects into one sequential
        // result.
        newVfx.RegisterToMainVfx(vfx);


        if (IsBattleLog && parameter.targetCards.Count() > 0)
        {
            Wizard.Battle.UI.BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this,
                Wizard.Battle.UI.SkillGainType.AttackByLife);
        }

        return newVfx;
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        base.Stop(skillProcessor);

        string type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, OPTION_NULL);
        ParallelVfxPlayer vfx = ParallelVfxPlayer.Create();

        foreach (var container in buffInfoContainer)
        {
            var vfxBase = container._targetCard.SkillApplyInformation.DepriveAttackByLife(type);
            container._targetCard.RemoveBuffInfo(container._buffInfo);

            vfx.Register(vfxBase);
        }
        buffInfoContainer.Clear();

        return VfxWithLoading.Create(vfx);
    }



    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        targetCard.OnLoseSkillOneTime += delegate (SkillBase loseSkill, SkillProcessor skillProcessor, BattleCardBase card)
        {
            // Read when the event fires, not when the handler is attached. The forced deprive call
            // is used here instead of the one in Stop.
            string type = OptionValue.GetString(SkillFilterCreator.ContentKeyword.type, OPTION_NULL);

            card.RemoveBuffInfo(buff);
            buffInfoContainer.Remove(container);
            return card.SkillApplyInformation.FourceDepriveAttackByLife(type);
        };
    }
}

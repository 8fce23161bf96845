using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Gives the owner card the lasting abilities (storm, rush, bane, drain, ward...) of its target
/// cards: each is rebuilt on the owner, aimed at the owner, and applied at once. The option
/// "skill" limits the copy to one ability. Robbing (IsRemain false) also takes the abilities
/// away from the targets.
/// </summary>
public abstract class SkillBaseCopy : SkillBase
{
    private static readonly string[] DetailSkillTypes = { "quick", "rush", "killer", "drain" };

    /// <summary>
    /// The ability copied last ("quick", "drain"...).
    /// </summary>
    public string SkillType { get; private set; }

    public bool IsNeedDetail { get { return SkillType != null && DetailSkillTypes.Contains(SkillType); } }

    protected SkillBaseCopy(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var owner = SkillPrm.ownerCard;
        string only = OptionValue.GetOption(SkillFilterCreator.ContentKeyword.skill, null);
        var creator = owner.CreateSkillCreator(SkillPrm.selfBattlePlayer, SkillPrm.opponentBattlePlayer, SkillPrm.resourceMgr);
        var vfxs = new List<VfxBase>();
        foreach (var source in parameter.targetCards.Where(c => c != owner).ToList())
        {
            var abilities = source.Skills.Where(s => s.Timing == SkillTiming.WHEN_SUMMON && s.IsActivity
                && (only == null || s.SkillName == only)).ToList();
            foreach (var ability in abilities)
            {
                var info = ability.SkillPrm.buildInfo;
                var copy = creator.Create(new CardBasePrm.SkillData(info._skill, info._timing, "none", "character=me&target=self", info._option));
                owner.AddSkill(copy);
                vfxs.Add(copy.Start(new CallParameter(new[] { owner }, parameter.skillProcessor, parameter.option)));
                SkillType = info._skill;

                var buff = new BuffInfo(this, owner, owner) { IsCopied = true, PreviousOwner = source, IsCopiedEvolutionSkill = ability.SkillPrm.isEvolveSkill };
                AddBuffInfoIfNeeded(owner, buff);
                buffInfoContainer.Add(new BuffInfoContainer(owner, buff, -1, info._skill, copy));

                if (!IsRemain())
                {
                    vfxs.Add(ability.Stop(parameter.skillProcessor));
                    source.RemoveSkill(ability);
                }
            }
        }
        IsActivity = buffInfoContainer.Count > 0;
        return VfxWithLoading.Create(VfxChain.Of(vfxs));
    }
}

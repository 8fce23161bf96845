using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Puts new cards into play for the owner's side: "summon_token" lists the card ids (split by
/// ','), "count" repeats the list. Cards beyond the board's room vanish.
/// </summary>
public class Skill_summon_token : SkillBaseSummon
{
    public Skill_summon_token(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var ids = SkillOptionValue.ParseOptionTokenID(OptionValue.GetOption(SkillFilterCreator.ContentKeyword.summon_token, OPTION_NULL));
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 1);
        var player = SkillPrm.selfBattlePlayer;
        var tokens = Enumerable.Range(0, count).SelectMany(_ => ids).Select(id => player.CreateNextIndexCard(id)).ToList();
        var summoned = player.Summon(tokens, parameter.skillProcessor, true, SkillPrm.ownerCard);
        CallOnUpdateSkillEffect(summoned, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, summoned);
    }
}

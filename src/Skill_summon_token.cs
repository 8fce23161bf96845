using System.Linq;
using Wizard.Battle.Player;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Puts new cards into play for the owner's side: "summon_token" lists the card ids (split by
/// ','), "count" repeats the list. Cards beyond the board's room overflow. It is a token summon
/// (SUMMON_TYPE.TOKEN), told with the card whose skill summons (a replay records and reads it as one).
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
        var list = new SummonedCardsList();
        tokens.ForEach(t => list.AddCardToSummonedCards(t));
        player.CardManagement(null, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.SUMMON, false, null, SkillPrm.ownerCard, this,
            new BattlePlayerBase.SummonInfo(player.IsPlayer, list, SUMMON_TYPE.TOKEN, false, false));
        var summoned = list.summonedCards.ToList();
        CallOnUpdateSkillEffect(summoned, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, summoned);
    }
}

/*
 * Creates a new card for each id in the list, repeating the whole list count times, and moves each
 * card into the owner's hand in that order. The created cards become this skill's targets for the
 * effect.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Puts new cards into the owner's hand: "token_draw" lists the card ids (split by ','),
/// "count" repeats the list.
/// </summary>
public class Skill_token_draw : SkillBase
{
    public Skill_token_draw(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var ids = SkillOptionValue.ParseOptionTokenID(OptionValue.GetOption("token_draw", OPTION_NULL));
        int count = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 1);
        var player = SkillPrm.selfBattlePlayer;
        var tokens = new List<BattleCardBase>();
        // Ids A and B with count 2 give A, B, A, B. A count of 0 creates nothing.
        foreach (var id in Enumerable.Range(0, count).SelectMany(_ => ids))
        {
            var card = player.CreateNextIndexCard(id);
            player.MoveToHand(card);
            tokens.Add(card);
        }
        // Active only when at least one card was created; an empty id list or a count of 0 leaves
        // it false.
        IsActivity = tokens.Count > 0;
        CallOnUpdateSkillEffect(tokens, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, tokens);
    }
}

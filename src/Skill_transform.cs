using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Turns its targets in the hand into another card ("card_id"), each keeping its place in the
/// hand. An accelerate or crystallize card plays as that card.
/// </summary>
public class Skill_transform : SkillBase
{
    public Skill_transform(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    /// <summary>The card the targets turn into.</summary>
    public int TransformId
    {
        get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.card_id, 0); }
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var transformed = new List<BattleCardBase>();
        foreach (var card in parameter.targetCards.ToList())
        {
            var hand = card.SelfBattlePlayer.HandCardList;
            int index = hand.IndexOf(card);
            if (index < 0 || TransformId == 0)
                continue;
            var newCard = card.SelfBattlePlayer.CreateNextIndexCard(TransformId);
            newCard.Place = BattleCardBase.CardPlace.Hand;
            hand[index] = newCard;
            transformed.Add(newCard);
        }
        IsActivity = transformed.Count > 0;
        CallOnUpdateSkillEffect(transformed, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, transformed);
    }
}

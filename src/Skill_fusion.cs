using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Fusion: the cards of the hand the player picked (the targets) leave the hand as ingredients
/// of the owner card, which keeps them in its ingredient list.
/// </summary>
public class Skill_fusion : SkillBase
{
    public Skill_fusion(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var owner = SkillPrm.ownerCard;
        var hand = SkillPrm.selfBattlePlayer.HandCardList;
        var ingredients = parameter.targetCards.Where(c => c != owner && hand.Contains(c)).ToList();
        foreach (var card in ingredients)
        {
            hand.Remove(card);
            owner.SkillApplyInformation.FusionIngredients.Add(new FusionIngredientInfo(card));
            owner.FusionIngredients.Add(card);
        }
        IsActivity = ingredients.Count > 0;
        CallOnUpdateSkillEffect(ingredients, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, ingredients);
    }
}

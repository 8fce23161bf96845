using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

/// <summary>
/// After a fusion whose condition holds, the owner card in the hand turns into another card
/// ("card_id"), keeping its place and its ingredients.
/// </summary>
public class Skill_fusion_metamorphose : SkillBase
{
    public Skill_fusion_metamorphose(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public int MetamorphoseId
    {
        get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.card_id, 0); }
    }

    /// <summary>
    /// The hand card shows the metamorphose frame while a fusion with the picked ingredients
    /// would change it.
    /// </summary>
    public bool IsShowFusionMetamorphoseFrameEffect(List<BattleCardBase> selectedCards)
    {
        if (MetamorphoseId == 0)
            return false;
        var option = new SkillConditionCheckerOption { FusionIngredientCards = new List<BattleCardBase>(selectedCards ?? new List<BattleCardBase>()) };
        return CheckCondition(option);
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var owner = SkillPrm.ownerCard;
        var hand = SkillPrm.selfBattlePlayer.HandCardList;
        int index = hand.IndexOf(owner);
        var changed = new List<BattleCardBase>();
        if (index >= 0 && MetamorphoseId != 0)
        {
            var newCard = SkillPrm.selfBattlePlayer.CreateNextIndexCard(MetamorphoseId);
            newCard.SkillApplyInformation.FusionIngredients.AddRange(owner.SkillApplyInformation.FusionIngredients);
            newCard.Place = BattleCardBase.CardPlace.Hand;
            hand[index] = newCard;
            changed.Add(newCard);
        }
        IsActivity = changed.Count > 0;
        CallOnUpdateSkillEffect(changed, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, changed);
    }
}

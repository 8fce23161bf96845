/*
 * Start gives each target a cost modifier, "set" taking precedence over "add" when both are given,
 * and records the cost difference it caused so Stop can reverse exactly that amount.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes the cost of its targets: "add" adds to it (negative lowers it), "set" fixes it. The
/// change stays while the skill lasts; Stop takes it back.
/// </summary>
public class Skill_cost_change : SkillBase
{
    public Skill_cost_change(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        // "set" counts as given whenever its option differs from OPTION_NULL, even with a value of
        // 0.
        bool isSet = OptionValue.GetOption("set", OPTION_NULL) != OPTION_NULL;
        foreach (var card in targets)
        {
            int before = card.Cost;
            ICardCostModifier modifier = isSet
                ? (ICardCostModifier)new CostSetModifier(OptionValue.GetInt("set", 0))
                : new CostAddModifier(OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add, 0));
            // The change is kept as a difference from the current cost: at cost 5, set:2 gives
            // delta -3 and add:-1 gives -1.
            int delta = modifier.CalcCost(before) - before;
            card.AddCostModifier(delta);
            card.CostModifierList.Add(modifier);
            var buff = AddBuffInfoIfNeeded(card);
            buffInfoContainer.Add(new BuffInfoContainer(card, buff, delta, string.Empty) { CostModifier = modifier });
        }
        IsActivity = targets.Count > 0;
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        var cards = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
            // The stored delta is reversed rather than recomputed, so the amount taken back
            // matches what Start added.
            container._targetCard.AddCostModifier(-container._intValue);
            container._targetCard.CostModifierList.Remove(container.CostModifier);
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            cards.Add(container._targetCard);
        }
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }
}

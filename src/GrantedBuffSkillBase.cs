using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A lasting skill that puts one ability on each of its targets (shown as a buff of the skill on
/// a card other than its owner) until it stops or the card loses its effects. Subclasses give and take back what
/// the ability changes on the card.
/// </summary>
public abstract class GrantedBuffSkillBase : SkillBase
{
    protected GrantedBuffSkillBase(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    protected virtual void Give(BattleCardBase card)
    {
    }

    protected virtual void TakeBack(BattleCardBase card)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var targets = parameter.targetCards.ToList();
        foreach (var card in targets)
        {
            Give(card);
            var buff = AddBuffInfoIfNeeded(card);
            var container = new BuffInfoContainer(card, buff);
            buffInfoContainer.Add(container);
            SetOnLoseEvent(card, buff, container);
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
            TakeBack(container._targetCard);
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            cards.Add(container._targetCard);
        }
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }

    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) =>
        {
            if (buffInfoContainer.Remove(container))
            {
                TakeBack(card);
            }
            card.RemoveBuffInfo(buff);
            return NullVfx.GetInstance();
        };
    }

    /// <summary>
    /// The skills of type T whose ability a card holds now (a boss rush special skill's buff only shows the skill on its leader;
    /// the card's own skills on itself put no buff).
    /// </summary>
    public static IEnumerable<T> GrantedTo<T>(BattleCardBase card) where T : GrantedBuffSkillBase
    {
        return card.BuffInfoList.Where(b => b.SpecialSkillInfo == null).Select(b => b.SkillFrom).OfType<T>()
            .Concat(card.Skills.OfType<T>().Where(s => s.GetBuffInfoContainer().Any(c => c._targetCard == card))).Distinct();
    }
}

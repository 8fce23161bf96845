/*
 * Raises attack and life by fixed option amounts, or lowers them when Sign is negative, as in
 * Skill_power_down. Each target gets a buff plus an offense modifier and a max-life modifier, held
 * together in a PowerUpModifierContainer. Start adds those modifiers to the card's lists, and Stop
 * or the lose handler later removes the very same instances.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Raises its targets' attack and life ("add_offense=2&amp;add_life=2"). The raise stays while
/// the card stays; Stop takes it back.
/// </summary>
public class Skill_powerup : SkillBase
{
    /// <summary>
    /// One raise put on one card.
    /// </summary>
    public class PowerUpModifierContainer : BuffInfoContainer
    {
        /// <summary>
        /// The signed amount this container applied: negative for a debuff.
        /// </summary>
        public int Offense { get; private set; }

        public int Life { get; private set; }

        public BattleCardBase TargetCard { get { return _targetCard; } }

        public PowerUpModifierContainer(BattleCardBase card, BuffInfo buff, int offense, int life)
            : base(card, buff)
        {
            Offense = offense;
            Life = life;
            // Built once and kept, so the later List.Remove calls find these exact objects in the
            // card's modifier lists.
            OffenseModifier = new OffenseAddModifier(offense);
            LifeModifier = new MaxLifeAddModifier(life);
        }
    }

    public Skill_powerup(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    /// <summary>
    /// Multiplies both option amounts: +1 raises them, -1 lowers them.
    /// </summary>
    protected virtual int Sign { get { return 1; } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int offense = Sign * OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_offense, 0);
        // add_life and add_max_life are summed before the sign is applied: 2 and 1 with Sign -1
        // give a life change of -3.
        int life = Sign * (OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_life, 0) + OptionValue.GetInt("add_max_life", 0));
        // Cards that can't be debuffed are filtered out only when lowering; a raise reaches every
        // target.
        var targets = parameter.targetCards.Where(c => !(Sign < 0 && c.SkillApplyInformation.IsNotBeDebuffed)).ToList();
        foreach (var card in targets)
        {
            var buff = AddBuffInfoIfNeeded(card, new BuffInfo(this, SkillPrm.ownerCard, card, offense, life));
            var container = new PowerUpModifierContainer(card, buff, offense, life);
            card.SkillApplyInformation.OffenseModifierList.Add(container.OffenseModifier);
            card.SkillApplyInformation.LifeModifierList.Add(container.LifeModifier);
            buffInfoContainer.Add(container);
            SetOnLoseEvent(card, buff, container);
        }
        IsActivity = targets.Count > 0;
        // Only raises fire the power-up event, with multipliers 1 and no extra max life.
        if (Sign > 0)
            SkillPrm.ownerCard.SelfBattlePlayer.CallOnPowerUp(SkillPrm.ownerCard, targets, offense, life, 1, 1, 0);
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        var cards = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
            // Undoes all three things Start added for this card: the buff and both modifiers.
            container._targetCard.RemoveBuffInfo(container._buffInfo);
            container._targetCard.SkillApplyInformation.OffenseModifierList.Remove(container.OffenseModifier);
            container._targetCard.SkillApplyInformation.LifeModifierList.Remove(container.LifeModifier);
            cards.Add(container._targetCard);
        }
        buffInfoContainer.Clear();
        CallOnUpdateSkillEffect(cards, false);
        return base.Stop(skillProcessor);
    }

    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, BuffInfoContainer container)
    {
        // A card that leaves play forgets its buffs; this skill forgets the card.
        targetCard.OnLoseSkillOneTime += (loseSkill, skillProcessor, card) =>
        {
            // Uses the captured targetCard's lists, the same ones Start added the modifiers to.
            buffInfoContainer.Remove(container);
            targetCard.SkillApplyInformation.OffenseModifierList.Remove(container.OffenseModifier);
            targetCard.SkillApplyInformation.LifeModifierList.Remove(container.LifeModifier);
            return NullVfx.GetInstance();
        };
    }
}

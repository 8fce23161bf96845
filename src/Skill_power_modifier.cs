/*
 * Works out a new attack and life for each follower or class target and stores the difference from
 * the current values as one buff per card. Start refreshes the option's filter variables before
 * reading the options, so they are re-read on every Start. It then builds the buffs, counts the
 * buff for the battle, reports the power-up and creates the effect. Stop removes the buffs of the
 * containers still held. The lose handler only drops a card's container.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Changes its targets' attack and life: "add_offense"/"add_life" raise them,
/// "gain_offense"/"gain_life" lower them, "set_offense"/"set_life" set them, and
/// "multiply_offense"/"multiply_life" multiply them; "add_max_life" raises only the max life.
/// The change stays on the card as a buff that Stop takes back.
/// </summary>
public class Skill_power_modifier : SkillBase
{
    protected int _addOffense;
    protected int _addLife;
    protected int _gainOffense;
    protected int _gainLife;
    protected int _setOffense;
    protected int _setLife;
    protected int _multiplyOffense;
    protected int _multiplyLife;
    protected int _addMaxLife;

    public Skill_power_modifier(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    private void ReadOptions()
    {
        _addOffense = OptionValue.GetInt("add_offense", 0);
        _addLife = OptionValue.GetInt("add_life", 0);
        _gainOffense = OptionValue.GetInt("gain_offense", 0);
        _gainLife = OptionValue.GetInt("gain_life", 0);
        // A default of -1 means "not set". The check below is `>= 0`, so "set_offense=0" does set
        // attack to 0.
        _setOffense = OptionValue.GetInt("set_offense", -1);
        _setLife = OptionValue.GetInt("set_life", -1);
        _multiplyOffense = OptionValue.GetInt("multiply_offense", 1);
        _multiplyLife = OptionValue.GetInt("multiply_life", 1);
        _addMaxLife = OptionValue.GetInt("add_max_life", 0);
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        var readOnlyPair = GetReadOnlyPair();
        OptionValue.SetupFilterVariable(readOnlyPair, SkillPrm.ownerCard, false, this, parameter.option);
        ReadOptions();
        var targets = parameter.targetCards.Where(c => c.IsUnit || c.IsClass).ToList();
        foreach (var card in targets)
        {
            int atk = card.Atk;
            int life = card.Life;
            // A set value wins over the rest. Otherwise the result is atk * multiply + add - gain:
            // for example attack 3, multiply 2, add 1 and gain 0 give 7, a buff of +4.
            int newAtk = _setOffense >= 0 ? _setOffense : atk * _multiplyOffense + _addOffense - _gainOffense;
            int newLife = _setLife >= 0 ? _setLife : life * _multiplyLife + _addLife - _gainLife;
            // Counts as a debuff if either value drops. A card that can't be debuffed then skips
            // the whole change, even when the other value rises.
            bool isDebuff = newAtk < atk || newLife < life;
            if (isDebuff && card.SkillApplyInformation.IsNotBeDebuffed)
                continue;
            // The life part adds add_max_life on top of the life difference: life 2 → 4 with
            // add_max_life 1 stores +3.
            var buff = AddBuffInfoIfNeeded(card, new BuffInfo(this, SkillPrm.ownerCard, card, newAtk - atk, newLife - life + _addMaxLife));
            var container = new BuffInfoContainer(card, buff);
            buffInfoContainer.Add(container);
            SetOnLoseEvent(card, buff, container);
        }
        // This reads the whole container list, not just this call's targets, so containers left
        // from an earlier Start that was not stopped also count.
        IsActivity = buffInfoContainer.Count > 0;
        IncrementGameBuffCount(targets.Where(c => c.IsInplay).ToList());
        CallPowerUpEvent(targets);
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }

    /// <summary>
    /// Counts the buffs given to cards in play this battle.
    /// </summary>
    protected virtual void IncrementGameBuffCount(List<BattleCardBase> inplayTargetCards)
    {
        // At most one increment per call, however many targets are in play.
        if (inplayTargetCards.Any())
            SkillPrm.selfBattlePlayer.GameBuffCount++;
    }

    protected virtual void CallPowerUpEvent(List<BattleCardBase> targetCards)
    {
        // Reports the net amounts: add_offense 2 with gain_offense 3 is passed as -1. Set values
        // are not passed.
        SkillPrm.ownerCard.SelfBattlePlayer.CallOnPowerUp(SkillPrm.ownerCard, targetCards,
            _addOffense - _gainOffense, _addLife - _gainLife, _multiplyOffense, _multiplyLife, _addMaxLife);
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        var cards = new List<BattleCardBase>();
        foreach (var container in buffInfoContainer)
        {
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
            // The buff stays on the card; only the container is forgotten, so Stop won't remove
            // that buff again.
            buffInfoContainer.Remove(container);
            return NullVfx.GetInstance();
        };
    }
}

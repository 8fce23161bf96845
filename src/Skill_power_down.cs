using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Lowers its targets' attack and life by the option's values ("add_offense=1&amp;add_life=1"
/// lowers both by 1), or sets them ("set_offense", "set_life", "set_max_life"). Cards that can't
/// be debuffed are skipped.
/// </summary>
public class Skill_power_down : Skill_powerup
{
    /// <summary>A set value the option does not give.</summary>
    public const int SETPRM_NONE = -1;

    protected int _gainOffense;
    protected int _gainLife;
    protected int _gainMaxLife;
    protected int _setOffense = SETPRM_NONE;
    protected int _setLife = SETPRM_NONE;
    protected int _setMaxLife = SETPRM_NONE;

    public Skill_power_down(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    protected override int Sign { get { return -1; } }

    /// <summary>
    /// A follower the debuff brings to 0 life is destroyed within the skill, so that the replay's
    /// record of the debuff (NetworkSkill_power_down) holds it as destroyed.
    /// </summary>
    public override VfxWithLoading Start(CallParameter parameter)
    {
        var effect = Lower(parameter);
        if (parameter.skillProcessor != null)
            SkillPrm.selfBattlePlayer.CheckDestroyAll(parameter.skillProcessor);
        return effect;
    }

    private VfxWithLoading Lower(CallParameter parameter)
    {
        _gainOffense = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_offense, 0);
        _gainLife = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_life, 0);
        _gainMaxLife = OptionValue.GetInt("add_max_life", 0);
        _setOffense = OptionValue.GetInt("set_offense", SETPRM_NONE);
        _setLife = OptionValue.GetInt("set_life", SETPRM_NONE);
        _setMaxLife = OptionValue.GetInt("set_max_life", SETPRM_NONE);
        if (_gainOffense > 0 || _gainLife > 0 || _gainMaxLife > 0
            || (_setOffense == SETPRM_NONE && _setLife == SETPRM_NONE && _setMaxLife == SETPRM_NONE))
        {
            return base.Start(parameter);
        }
        // Set values: each card takes the change that brings it to them.
        var targets = parameter.targetCards.Where(c => !c.SkillApplyInformation.IsNotBeDebuffed).ToList();
        foreach (var card in targets)
        {
            int offense = _setOffense != SETPRM_NONE ? _setOffense - card.Atk : 0;
            int setLife = _setMaxLife != SETPRM_NONE ? _setMaxLife : _setLife;
            int life = setLife != SETPRM_NONE ? setLife - card.MaxLife : 0;
            var buff = AddBuffInfoIfNeeded(card, new BuffInfo(this, SkillPrm.ownerCard, card, offense, life));
            var container = new PowerUpModifierContainer(card, buff, offense, life);
            card.SkillApplyInformation.OffenseModifierList.Add(container.OffenseModifier);
            card.SkillApplyInformation.LifeModifierList.Add(container.LifeModifier);
            buffInfoContainer.Add(container);
            SetOnLoseEvent(card, buff, container);
        }
        IsActivity = targets.Count > 0;
        CallOnUpdateSkillEffect(targets, true);
        return CreateSkillEffect(SkillPrm.resourceMgr, targets);
    }
}

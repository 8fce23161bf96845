using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Spellboost: its targets in hand (the card itself by default) count one more spell, or "add"
/// more. Other skills read the count as {self.spell_charge}.
/// </summary>
public class Skill_spell_charge : SkillBase
{
    protected List<BattleCardBase> _targetCards = new List<BattleCardBase>();
    protected List<int> _addList = new List<int>();

    /// <summary>
    /// The count each target gained.
    /// </summary>
    public int AddCount { get; private set; }

    /// <summary>
    /// The count actually added in total (cards no longer in hand gain nothing).
    /// </summary>
    public int DiffAddCount { get; private set; }

    public Skill_spell_charge(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        AddCount = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add, 1);
        _targetCards = parameter.targetCards.Where(c => c.IsInHand).ToList();
        _addList = new List<int>();
        foreach (var card in _targetCards)
        {
            int before = card.SpellChargeCount;
            card.AddSpellCharge(AddCount);
            _addList.Add(card.SpellChargeCount - before);
        }
        DiffAddCount = _addList.Sum();
        var endVfx = CallOnSkillEnd(_targetCards, parameter.option, parameter.skillProcessor);
        return VfxWithLoading.Create(endVfx);
    }
}

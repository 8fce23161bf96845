using System.Collections.Generic;

/// <summary>
/// The event that a skill check happens in: who attacked whom, which card was played, summoned,
/// destroyed or banished, and the cards the event moved. Filters such as "attacker" or
/// "played_card" read their targets from here; a field left null means the event did not happen.
/// </summary>
public class SkillConditionCheckerOption
{
    /// <summary>
    /// A card picked by the player for a skill, with the skill it was picked for.
    /// </summary>
    public class SkillAndSelectTarget
    {
        public BattleCardBase Card { get; private set; }

        public SkillBase Skill { get; private set; }

        public SkillAndSelectTarget(BattleCardBase card, SkillBase skill)
        {
            Card = card;
            Skill = skill;
        }
    }

    /// <summary>
    /// A card and the amount it was healed by.
    /// </summary>
    public class CardAndValue
    {
        public BattleCardBase Card { get; private set; }

        public int Value { get; private set; }

        public CardAndValue(BattleCardBase card, int value)
        {
            Card = card;
            Value = value;
        }
    }

    /// <summary>
    /// The skill that dealt a fixed amount of damage, and the amount.
    /// </summary>
    public class FixedDamageInfo
    {
        public SkillBase Skill { get; set; }

        public int Damage { get; set; }
    }

    public BattleCardBase AttackerCard { get; set; }

    public BattleCardBase AttackTargetCard { get; set; }

    public BattleCardBase PlayedCard { get; set; }

    public BattleCardBase SummonedCard { get; set; }

    public BattleCardBase DestroyedCard { get; set; }

    public BattleCardBase BanishedCard { get; set; }

    public BattleCardBase NecromanceCard { get; set; }

    public BattleCardBase EnhanceCard { get; set; }

    public BattleCardBase AcceleratedCard { get; set; }

    public BattleCardBase CrystallizedCard { get; set; }

    public List<BattleCardBase> FusionIngredientCards { get; set; }

    public List<BattleCardBase> BurialRiteCards { get; set; }

    public List<BattleCardBase> ReturnCards { get; set; }

    public List<BattleCardBase> CantAttackAllReturnCards { get; set; }

    public List<BattleCardBase> EvolutionCards { get; set; }

    public List<BattleCardBase> DamageCards { get; set; }

    public List<CardAndValue> HealingCardAndValue { get; set; }

    public FixedDamageInfo FixedDamage { get; set; }

    /// <summary>
    /// Cards the player has already picked for the skills of the current action.
    /// </summary>
    public List<SkillAndSelectTarget> SelectedCards { get; private set; }

    /// <summary>
    /// Set when the cards were already narrowed, so hidden-card checks are skipped.
    /// </summary>
    public bool IsSkipPrivateCardCheck { get; set; }

    public SkillConditionCheckerOption()
    {
        FixedDamage = new FixedDamageInfo();
        SelectedCards = new List<SkillAndSelectTarget>();
    }
}

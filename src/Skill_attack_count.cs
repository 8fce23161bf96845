/// <summary>
/// Its targets may attack "count" times a turn (2 when not given) while the skill lasts; when it
/// ends they go back to the count they had.
/// </summary>
public class Skill_attack_count : GrantedBuffSkillBase
{
    private readonly System.Collections.Generic.Dictionary<BattleCardBase, int> _previousCounts = new System.Collections.Generic.Dictionary<BattleCardBase, int>();

    public Skill_attack_count(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public int AttackCount
    {
        get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.count, 2); }
    }

    protected override void Give(BattleCardBase card)
    {
        if (!_previousCounts.ContainsKey(card))
        {
            _previousCounts.Add(card, card.MaxAttackCount);
        }
        if (card.MaxAttackCount < AttackCount)
        {
            card.MaxAttackCount = AttackCount;
        }
    }

    protected override void TakeBack(BattleCardBase card)
    {
        int previous;
        if (_previousCounts.TryGetValue(card, out previous))
        {
            card.MaxAttackCount = previous;
            _previousCounts.Remove(card);
        }
    }
}

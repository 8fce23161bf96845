/// <summary>
/// One comparison of a skill's condition between two quantities ("{me.inplay.unit.count}&gt;0"):
/// the left and right texts and the comparison, worked out with the values of an option.
/// </summary>
public class SkillVariableComareFilter
{
    public string Lhs { get; private set; }

    public string Rhs { get; private set; }

    public string Compare { get; private set; }

    public SkillVariableComareFilter(string lhs, string compare, string rhs)
    {
        Lhs = lhs;
        Compare = string.IsNullOrEmpty(compare) ? "=" : compare;
        Rhs = rhs;
    }

    /// <summary>
    /// The comparison of a condition piece, or null when the piece compares no quantity.
    /// </summary>
    public static SkillVariableComareFilter Create(string conditionPiece)
    {
        var info = SkillFilterCreator.ContentInfo.Parse(conditionPiece);
        if (!info.Key.Contains("{") && !info.Value.Contains("{"))
            return null;
        return new SkillVariableComareFilter(info.Key, info.Operator, info.Value);
    }

    /// <summary>Whether the comparison holds with the option's battle values.</summary>
    public bool Filtering(SkillOptionValue value)
    {
        return SkillCompareFuncCreator.Create(Compare)(value.Evaluate(Lhs), value.Evaluate(Rhs));
    }
}

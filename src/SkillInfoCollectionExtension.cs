using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Turns card lists into the target lists skill activations take.
/// </summary>
public static class SkillInfoCollectionExtension
{
    public static List<BattleCardBase> ConvertToSkillInfoCollection(this IEnumerable<BattleCardBase> cards)
    {
        return cards.Where(c => c != null).ToList();
    }
}

/*
 * Lazily flattens every given player's evolved card list into one sequence, ignoring the option.
 */
using System.Collections.Generic;
using System.Linq;

public class SkillTargetEvolvedCardListFilter : ISkillTargetFilter
{
	public IEnumerable<Wizard.Battle.IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option)
	{
		return battlePlayerInfos.SelectMany((p) => p.SkillInfoEvolvedCards);
	}
}

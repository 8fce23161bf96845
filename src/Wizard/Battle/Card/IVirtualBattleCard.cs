using Cute;
using UnityEngine;
// using Wizard.Battle.Card.Parameter; (no such namespace; nothing here used it)
// using Wizard.Battle.Exp; (no such namespace; nothing here used it)
// using Wizard.Battle.FirstTurn; (no such namespace; nothing here used it)
// using Wizard.Battle.Modifier; (no such namespace; nothing here used it)
using Wizard.Battle.Parameter;

namespace Wizard.Battle.Card
{
	/// <summary>
	/// UsedRandomSkill has a public setter, so any holder of the interface can set or clear it.
	/// </summary>
	public interface IVirtualBattleCard
	{
		bool UsedRandomSkill { get; set; }
	}
}

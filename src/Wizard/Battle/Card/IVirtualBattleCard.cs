using Cute;
using UnityEngine;
using Wizard.Battle.Card.Parameter;
using Wizard.Battle.Exp;
using Wizard.Battle.FirstTurn;
using Wizard.Battle.Modifier;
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

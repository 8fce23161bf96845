/*
 * Attack restriction kinds, listed between the Null and Max end markers.
 */
using Cute;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.Executor;
using Wizard.Diva;

namespace Wizard.Battle.UI
{
	public enum CantAttackType
	{
		Null,
		All,
		Class,
		NotHasGuard,
		Unit,
		Max
	}
}

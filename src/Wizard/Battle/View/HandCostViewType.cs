/*
 * Display styles for a hand card's cost: simple or fixed use.
 */
using Cute;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Wizard;
using Wizard.UI;

namespace Wizard.Battle.View
{
	public enum HandCostViewType
	{
		Simple,
		FixedUse
	}
}

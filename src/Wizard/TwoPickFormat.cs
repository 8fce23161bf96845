using Cute;
using UnityEngine;
using Wizard.Battle.DataLink;
using Wizard.Battle.Necromance;
using Wizard.Battle.View;
using Wizard.Battle.View.Effect;
using Wizard.Battle.View.Emotion;
using Wizard.Battle.View.View3DObject;

namespace Wizard
{
	/// <summary>
	/// None is 0 and is the default; the Backdraft variants follow the plain formats in declaration
	/// order.
	/// </summary>
	public enum TwoPickFormat
	{
		None,
		Normal,
		Backdraft,
		Cube,
		Chaos,
		BackdraftCube,
		BackdraftChaos
	}
}

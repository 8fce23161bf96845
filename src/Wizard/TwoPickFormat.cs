using Cute;
using UnityEngine;
// using Wizard.Battle.DataLink;  (no such namespace; nothing here used it)
// using Wizard.Battle.Necromance;  (no such namespace; nothing here used it)
using Wizard.Battle.View;
// using Wizard.Battle.View.Effect;  (no such namespace; nothing here used it)
// using Wizard.Battle.View.Emotion;  (no such namespace; nothing here used it)
// using Wizard.Battle.View.View3DObject;  (no such namespace; nothing here used it)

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
		BackdraftChaos,
		Cube2
	}
}

/*
 * Plays the status panel's PP increase animation from oldPp to newPp, then waits 0.1s.
 */
using System.Xml.Serialization;
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class PpIncreaseVfx : SequentialVfxPlayer
				{
					public PpIncreaseVfx(BattlePlayerBase battlePlayerBase, int oldPp, int newPp)
					{
						this.Register(InstantVfx.Create(() => battlePlayerBase.StatusPanelControl.PlayIncreasePpAnimation(oldPp, newPp)));
						this.Register(WaitVfx.Create(0.1f));
					}
				}
			}
		}
	}
}

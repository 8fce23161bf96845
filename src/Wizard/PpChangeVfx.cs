/*
 * Refreshes a player's PP display. It captures current and total PP at construction and sets the
 * status panel to them when played. For the local player, or while watching as admin, it also
 * refreshes the hand card costs, and then waits 0.1s.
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
				public class PpChangeVfx : SequentialVfxPlayer
				{
					public PpChangeVfx(BattlePlayerBase battlePlayer)
					{
						// Captured now, so the panel shows the PP values from construction time
						// even if PP changes before playback.
						var currentPp = battlePlayer.Pp;
						var maxPp = battlePlayer.PpTotal;

						this.Register(InstantVfx.Create(() => battlePlayer.StatusPanelControl.SetPp(currentPp, maxPp, false)));

						// Hand costs are refreshed only for the local side or in admin watch;
						// otherwise the step is skipped.
						if (battlePlayer.IsPlayer || GameMgr.GetIns().IsAdminWatch)
							this.Register(battlePlayer.UpdateHandCardsCost(true, false));

						this.Register(WaitVfx.Create(0.1f));
					}
				}
			}
		}
	}
}

/*
 * Result phase for watched network battles. Alongside the base result setup, it stops the turn-end
 * countdown if one is running.
 */
namespace Wizard.Battle.Phase
{
	public class WatchResultPhase : ResultPhase {
		NetworkWatchBattleMgr _networkBattleMgr;

		public WatchResultPhase(NetworkWatchBattleMgr battleMgr,bool winnerIsPlayer)
			: base(battleMgr,winnerIsPlayer )
		{
			_networkBattleMgr = battleMgr;
		}

		public override Wizard.Battle.View.Vfx.VfxBase Setup ()
		{
			return Wizard.Battle.View.Vfx.ParallelVfxPlayer.Create(new Wizard.Battle.View.Vfx.VfxBase[]{base.Setup (),
				Wizard.Battle.View.Vfx.InstantVfx.Create(() => {
					// The controller may be null, and EndCountDown is called only while a
					// countdown is running.
					var tcc = _networkBattleMgr.turnEndTimeController;
					if(tcc != null)
					{
						if( tcc.IsCountdownRunning() ){
							tcc.EndCountDown("ResultPhase");}
					}})});
		}
	}
}

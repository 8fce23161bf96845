/*
 * Hides the targeting arrow through the battle manager's arrow control and finishes at once.
 */
namespace Wizard.Battle.View.Vfx
{
	public class StopArrowMoveVfx : VfxBase
	{
		private readonly BattleManagerBase _battleMgr;

		public StopArrowMoveVfx (BattleManagerBase battleMgr)
		{
			this._battleMgr = battleMgr;
		}

		public override void Play ()
		{
			this._battleMgr.ArrowControl.HideArrow ();
			base.IsEnd = true;
		}
	}
}

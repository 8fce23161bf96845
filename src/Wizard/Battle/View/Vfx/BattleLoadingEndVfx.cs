/*
 * Ends battle loading by switching the HUD scene and opening the view. It activates the battle
 * container once the UI reports ready.
 */
using Wizard.Battle.View;
using Wizard.Route;

namespace Wizard.Battle.View.Vfx
{
	public class BattleLoadingEndVfx : VfxBase
	{
		private readonly BattleManagerBase _battleMgr;

		public BattleLoadingEndVfx (BattleManagerBase battleMgr)
		{
			this._battleMgr = battleMgr;
		}

		public override void Play ()
		{
			base.Play ();
			VideoHostingUtil.SetHUDScene (VideoHostingUtil.HUDScene.Battle);
			LocalLog.AccumulateLastTraceLog ("BattleLoadingEndVfx CreatFadeOpen");
			// IsEnd is set only inside the ready callback, so the queue waits for the UI.
			UIManager.GetInstance ().OnReadyViewScene (true, delegate {
				this._battleMgr.BtlContainer.SetActive (true);
				base.IsEnd = true;
			}, null);
		}
	}
}

/*
 * Loads a battle effect, hands it to a callback that builds a follow-up effect, and holds the
 * sequence until that load finishes.
 */
using System;

namespace Wizard.Battle.View.Vfx
{
	public class BattleEffectPlaybackVfx : SequentialVfxPlayer
	{
		public BattleEffectPlaybackVfx (string effectPath, EffectMgr.EngineType engineType, string sePath, Func<EffectBattle, VfxBase> loadEndCallback)
		{
			// The load vfx and the WaitCallbackVfx are queued first. The callback releases the
			// wait and appends the callback's vfx, so that vfx plays after the wait.
			WaitCallbackVfx waitCallbackVfx = new WaitCallbackVfx ();
			VfxBase vfx = BattleManagerBase.GetIns ().BattleResourceMgr.LoadAndCreateEffectBattleInstance (effectPath, engineType, sePath, delegate(EffectBattle eb) {
				VfxBase vfxBase = Cute.EventExtension.Call<EffectBattle, VfxBase> (loadEndCallback, eb);
				waitCallbackVfx.Callback ();
				this.Register<VfxBase> (vfxBase);
			});
			this.Register<VfxBase> (vfx);
			this.Register<WaitCallbackVfx> (waitCallbackVfx);
		}
	}
}

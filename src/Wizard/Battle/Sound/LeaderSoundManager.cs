/*
 * Builds VFX steps that load and play leader voices and sound effects. Each step is a NullVfx when
 * there is no battle manager or the battle is recovering.
 */
using Cute;
using static Cute.Toolbox;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Sound
{
	public class LeaderSoundManager
	{
		public VfxBase CreateLoadResouceVfx(string voiceId, bool isSe = false)
		{
			if (BattleManagerBase.GetIns() == null || BattleManagerBase.GetIns().IsRecovery)
			{
				return NullVfx.GetInstance();
			}
			// Example: voiceId "1001" gives "v/vo_1001.acb", or "s/se_1001.acb" for a sound
			// effect. A load step is made only for sheets not already in the battle asset list.
			string cueSheetPath = string.Concat(isSe ? "s/se_" : "v/vo_", voiceId, ".acb");
			if (!Cute.Toolbox.ResourcesManager.BattleListAssetPathList.Contains(cueSheetPath))
			{
				return new WaitLoadResourceVfx(cueSheetPath);
			}
			return NullVfx.GetInstance();
		}

		public VfxBase CreatePlayVfx(string voiceId, bool forcePlay = false)
		{
			if (BattleManagerBase.GetIns() == null || BattleManagerBase.GetIns().IsRecovery)
			{
				return NullVfx.GetInstance();
			}
			// The recovery check runs when the step is built; the sound call itself sits inside
			// the delegate.
			return InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetSoundMgr().PlayVoiceByKey(voiceId, forcePlay);
			});
		}

		public VfxBase CreatePlaySeVfx(string seId)
		{
			if (BattleManagerBase.GetIns() == null || BattleManagerBase.GetIns().IsRecovery)
			{
				return NullVfx.GetInstance();
			}
			return InstantVfx.Create(delegate
			{
				GameMgr.GetIns().GetSoundMgr().PlaySeByStr(seId);
			});
		}

		public VfxBase CreateLoadAndPlayEvolveSeVfx(string skinId, string suffiix)
		{
			// Example: skinId "1001" with suffix "_1" loads "s/se_1001_000_evo_1.acb" and then
			// plays "se_1001_000_evo_1", in that order.
			string voiceId = skinId + "_000_evo" + suffiix;
			return SequentialVfxPlayer.Create(CreateLoadResouceVfx(voiceId, isSe: true), CreatePlaySeVfx("se_" + voiceId));
		}
	}
}

/*
 * Plays the banish of a card that is on the field. The effect's main part runs in parallel with
 * the generic break SE. Then the card is hidden, and after the shared banish wait it is removed
 * from the in-play view and moved under the banish parent. The material of an evolved card is
 * unloaded after a 0.1-second wait.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class BanishVfx : DestroyVfx
	{
		public BanishVfx(IBattleCardView targetToDestroyView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			if (BattleManagerBase.GetIns().IsRecovery)
			{
				// 破壊処理のリプレイ中、この演出は何もしない
				return;
			}

			var effectFileNames = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
			var effectVfx = new LoadAndPlayEffectVfx(effectFileNames.ObjectFileName, effectFileNames.SeFileName, targetToDestroyView.Transform, 0f);

			// Only the loading half of the effect goes to the loading sequence, so that its main
			// half can be paired with the SE below.
			RegisterToLoadingVfx(effectVfx.LoadingVfx);

			RegisterToMainVfx(ParallelVfxPlayer.Create(
				effectVfx.MainVfx,
				InstantVfx.Create(() =>
				{
					// PlayDestroySE sounds only when none of its five death flags is set.
					PlayDestroySE(deathTypes);
				}))
			);

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToDestroyView.GameObject.SetActive(false);
			}));

			// BANISH_WAIT_TIME is 0.4 seconds, which leaves the effect on screen before the view
			// is removed.
			RegisterToMainVfx(WaitVfx.Create(BANISH_WAIT_TIME));

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// 親が変わるタイミングで、一瞬canvasが変わる。青い枠がカメラ風に一瞬表示されるのを避けるためコルーチンで0.1秒待つ
				battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToDestroyView);
				// The card is reparented only after it has been removed from the in-play view.
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;

			}));

			RegisterToMainVfx(WaitVfx.Create(0.1f));

			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}

/*
 * Plays the banish of a card that is still in the hand. It loads and plays the destroy effect
 * chosen from the death flags, then hides the card and moves it under the banish parent. After a
 * 0.2-second wait it removes the card from the hand view, waits another 0.2 seconds, and finally
 * unloads the material of an evolved card.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class BanishHandVfx : DestroyVfx
	{
		public BanishHandVfx(IBattleCardView targetToDestroyView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			// While a recovery is in progress, the constructor returns before registering
			// anything, so this Vfx plays nothing.
			if (BattleManagerBase.GetIns().IsRecovery)
			{
				// 破壊処理のリプレイ中、この演出は何もしない
				return;
			}

			var effectFileNames = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);

			RegisterVfxWithLoading(new LoadAndPlayEffectVfx(effectFileNames.ObjectFileName, effectFileNames.SeFileName, targetToDestroyView.Transform, 0.3f));
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToDestroyView.GameObject.SetActive(false);
				// The card is hidden before it is reparented, so the move is never seen.
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;

			}));

			RegisterToMainVfx(WaitVfx.Create(0.2f));

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToDestroyView);
			}));

			RegisterToMainVfx(WaitVfx.Create(0.2f));

			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}

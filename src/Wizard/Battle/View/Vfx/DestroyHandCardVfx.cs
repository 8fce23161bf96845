/*
 * Plays the destruction of a card in the hand. The destroy effect, the break SE and the card's
 * removal all start together: the card leaves the hand view, is hidden and is moved under the
 * cemetery parent while the effect plays. Afterwards the material of an evolved card is unloaded.
 * During recovery nothing is registered.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class DestroyHandCardVfx : DestroyVfx
	{
		////////////////////////////////
		// 初期化
		////////////////////////////////

		public DestroyHandCardVfx(IBattleCardView targetToDestroyView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			// 破壊処理のリプレイ中、この演出は何もしない
			if (BattleManagerBase.GetIns().IsRecovery)
			{
				// Returning before any registration leaves this Vfx empty during recovery.
				return;
			}

			var soundFileNames = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
			var effectVfx = new LoadAndPlayEffectVfx(soundFileNames.ObjectFileName, soundFileNames.SeFileName, targetToDestroyView.Transform, 0f);

			RegisterToLoadingVfx(effectVfx.LoadingVfx);

			// All three branches start at once, so the card disappears as its effect begins rather
			// than after it.
			RegisterToMainVfx(ParallelVfxPlayer.Create(effectVfx.MainVfx, InstantVfx.Create(() =>
			{
				// A card destroyed by a banish skips SYS_BREAK_CHARACTER. Every other card plays
				// it, whatever its death flags.
				if (!targetToDestroyView.CardInfo.SkillApplyInformation.IsDestroyByBanish)
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BREAK_CHARACTER);
				}
			}), SequentialVfxPlayer.Create(InstantVfx.Create(() =>
			{
				battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToDestroyView);
				targetToDestroyView.GameObject.SetActive(false);
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
			}))));

			// For a card that is not evolved this is NullVfx, so nothing is unloaded.
			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}

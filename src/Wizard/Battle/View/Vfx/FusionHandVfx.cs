/*
 * Plays a card on the field being absorbed as a fusion ingredient by a card in the hand. It plays
 * the fusion effect at the ingredient, hides the ingredient, and after 0.2 seconds reparents it
 * under the banish parent and tweens the loaded effect to the fusion card's position. Then it
 * removes the ingredient from the hand view, waits, and unloads the material of an evolved card.
 */
using UnityEngine;
using Wizard.Battle.Resource;
using Wizard.Battle;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 手札に融合カードがいて、場に融合素材カードがいるときに使用する
	/// </summary>
	public class FusionHandVfx : DestroyVfx
	{
		public const float CARD_HIDDEN_TIME = 0.1f;
		public const float EFFECT_WAIT_TIME = 0.2f;
		public const float EFFECT_MOVE_TIME = 0.2f;
		/// <summary>
		/// Metamorphose uses this shorter final wait, but the tween itself always lasts
		/// EFFECT_MOVE_TIME.
		/// </summary>
		public const float EFFECT_MOVE_TIME_WHEN_METAMORPHOSE = 0.1f;

		public FusionHandVfx(IBattleCardView targetToDestroyView, IBattleCardView fusionActCardView, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr, bool isFusionMetamorphose)
			: base(targetToDestroyView, resourceMgr)
		{
			if(BattleManagerBase.GetIns().IsRecovery)
			{
				// 破壊処理のリプレイ中、この演出は何もしない
				return;
			}

			//融合素材としての死亡情報を作成する
			var deathType = new BattleCardBase.DeathTypeInformation();
			// GetDestroyEffectFileNames checks UseFusionMetamorphoseIngredient before
			// UseFusionIngredient. So "cmn_card_fusionmetamorphose_1" wins when both flags are
			// set, and "cmn_card_fusion_1" is used otherwise.
			deathType.UseFusionIngredient = true;
			deathType.UseFusionMetamorphoseIngredient = isFusionMetamorphose;

			var  soundFileNames = GetDestroyEffectFileNames(deathType, targetToDestroyView);
			var effectVfx = new LoadAndPlayEffectVfx(soundFileNames.ObjectFileName, soundFileNames.SeFileName, targetToDestroyView.Transform, 0f);

			// Registers both the loading and the main part, so the effect plays before the steps
			// below.
			RegisterVfxWithLoading(effectVfx);

			GameObject effectGameObject = null;
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// The loaded object is read at play time, after loading has finished, and is kept
				// for the move step.
				effectGameObject =  effectVfx.PlayEffectAndSeVfxData.GetLoadedGameObject();
			}));

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToDestroyView.GameObject.SetActive(false);
			}));
			RegisterToMainVfx(WaitVfx.Create(EFFECT_WAIT_TIME));
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// The reparent happens even when no effect object was loaded. Only the tween is
				// skipped in that case.
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;

				if (effectGameObject == null) return;
				MotionUtils.SetLayerAll(effectGameObject, 31);

				// The effect moves to the fusion card's world position over EFFECT_MOVE_TIME with
				// ease-in-out.
				iTween.MoveTo(effectGameObject, iTween.Hash("position", fusionActCardView.Transform.position
																	   , "time", EFFECT_MOVE_TIME
																	   , "islocal", false
																	   , "easetype", iTween.EaseType.easeInOutQuad));
			}));

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				battlePlayerBase.BattleView.HandView.RemoveCardFromView(targetToDestroyView);
			}));
		
			// With metamorphose, this waits 0.1 seconds, so unloading starts while the 0.2-second
			// tween is still moving.
			RegisterToMainVfx(WaitVfx.Create(isFusionMetamorphose ? EFFECT_MOVE_TIME_WHEN_METAMORPHOSE : EFFECT_MOVE_TIME));

			RegisterToMainVfx(CreateUnloadResourceVfx());

		}
	}
}

/*
 * Plays a card that is banished by boarding a vehicle card. It loads the boarding effect, hides
 * the card, and plays the effect while tweening it along a curved path from the card to the
 * vehicle. After the tween it may stop a forced cannot-attack state on the vehicle, waits for the
 * banish time, moves the card from the in-play view under the banish parent, and unloads the
 * material of an evolved card.
 */
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class GetonVfx : DestroyVfx
	{
		public GetonVfx(IBattleCardView vehicleCardView, Transform vehicleCardTrans, IBattleCardView targetToDestroyView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			if (BattleManagerBase.GetIns().IsRecovery)
			{
				// 破壊処理のリプレイ中、この演出は何もしない
				return;
			}

			// The SE name is derived as "se_stt_act_geton_1". The death flags passed in are not
			// used for this choice.
			var effectFileNames = new FileNamePair("stt_act_geton_1");

			GameObject getonEffect = null;

			// The load callback stores the effect in getonEffect, a local that both play-time
			// closures read, so loading must finish before they run.
			var loadGetonEffect = new WaitLoadEffectAndSetSeVfx(effectFileNames.ObjectFileName, effectFileNames.SeFileName, e =>
			{
				getonEffect = e;
			});

			// Both the object and the position are read lazily, when the effect plays.
			var playGetonEffect = new PlayEffectAndSeVfx(() =>
			{
				return getonEffect;
			},
			() =>
			{
				return targetToDestroyView.Transform.position;
			});

			var animationTime = 0.3f;

			var setPath = InstantVfx.Create(() =>
			{
				// The control point lies at a random angle around the card and is pushed along
				// Vector3.back, so each boarding curves differently.
				var controlPoint = (Vector3)MotionUtils.GetPositionByAngle(UnityEngine.Random.value * 360) + targetToDestroyView.Transform.position + Vector3.back;
				var bezierPath = MotionUtils.GetBezierQuad(targetToDestroyView.Transform.position, controlPoint, vehicleCardTrans.position, 10);

				// The effect is placed at the card before the tween, so the path starts from the
				// bezier's first point.
				getonEffect.transform.position = targetToDestroyView.Transform.position;
				iTween.MoveTo(getonEffect, iTween.Hash(
					"path", bezierPath,
					"time", animationTime,
					"easetype", iTween.EaseType.easeInQuad));
			});

			// The effect and its movement start in the same step.
			var effectAndMove = ParallelVfxPlayer.Create(playGetonEffect, setPath);

			RegisterToLoadingVfx(loadGetonEffect);
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// The card is hidden before the effect flies off from its position.
				targetToDestroyView.GameObject.SetActive(false);
			}));
			RegisterToMainVfx(effectAndMove);

			// Waits the 0.3 seconds of the tween, so the path finishes before the next step.
			RegisterToMainVfx(WaitVfx.Create(animationTime));
			var applyInfo = vehicleCardView.CardInfo.SkillApplyInformation;
			// ForceCantAttackStop is added only when the vehicle has neither the
			// cannot-attack-unit nor the cannot-attack-class skill state.
			if (!applyInfo.IsSkillCantAtkUnit && !applyInfo.IsSkillCantAtkClass)
			{
				RegisterToMainVfx(new ForceCantAttackStop(vehicleCardView));
			}
			// BANISH_WAIT_TIME adds 0.4 seconds before the view is removed.
			RegisterToMainVfx(WaitVfx.Create(BANISH_WAIT_TIME));
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// 親が変わるタイミングで、一瞬canvasが変わる。青い枠がカメラ風に一瞬表示されるのを避けるためコルーチンで0.1秒待つ
				battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToDestroyView);
				// The card is moved under the banish parent only after it has left the in-play
				// view.
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.BanishParent.transform;
			}));
			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}

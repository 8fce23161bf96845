/*
 * Plays the destruction of a card on the field. The loading phase waits for both the card's voice
 * resource and the destroy effect. Playback then starts the destroy voice if the card still allows
 * it, and plays the effect together with the generic SE. After that it hides the card, removes it
 * from the in-play view, waits 0.1 seconds, reparents it under the cemetery, and unloads the
 * material of an evolved card.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// 場のカードが破壊される演出を表すVfx
	/// </summary>
	public class DestroyInPlayCardVfx : DestroyVfx
	{
		////////////////////////////////
		// 初期化
		////////////////////////////////

		public DestroyInPlayCardVfx(IBattleCardView targetToDestroyView, BattleCardBase.DeathTypeInformation deathTypes, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			// 破壊処理のリプレイ中、この演出は何もしない
			if (BattleManagerBase.GetIns().IsRecovery)
			{
				return;
			}

			// The voice is loaded during the loading phase so that the voice step below can play
			// without waiting.
			RegisterToLoadingVfx(new WaitLoadVoiceResourceVfx(targetToDestroyView, targetToDestroyView.VoiceInfo.VoiceId));

			// The voice is picked by the card's evolution and earth-rite state as they stand when
			// this step plays.
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// ボイスを再生するかのフラグは直前まで待って確認する
				if (targetToDestroyView.playVoiceOnDeath)
				{
					// 破壊ボイス再生
					new PlayCRISoundVfx(
						targetToDestroyView,
						targetToDestroyView.VoiceInfo
							.GetDestroyVoice(targetToDestroyView.CardInfo.IsEvolution, targetToDestroyView.CardInfo.IsExecutedEarthRite)
							.Voice
						).Play();
				}
			}));

			// 破壊エフェクト作成(SEと一緒にロードしないといけない)
			var soundFileNames = GetDestroyEffectFileNames(deathTypes, targetToDestroyView);
			// The effect and its SE are loaded together; the 0f matches the other field and hand
			// destroy effects.
			var effectVfx = new LoadAndPlayEffectVfx(soundFileNames.ObjectFileName, soundFileNames.SeFileName, targetToDestroyView.Transform, 0f);

			RegisterToLoadingVfx(effectVfx.LoadingVfx);

			// The generic SE sounds only when none of PlayDestroySE's five death flags is set, so
			// it does not double a specific effect.
			RegisterToMainVfx(ParallelVfxPlayer.Create(
				effectVfx.MainVfx,
				InstantVfx.Create(() =>
				{
					PlayDestroySE(deathTypes);
				}))
			);

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// The card is hidden before it leaves the in-play view. Its parent changes only
				// after the following 0.1-second wait.
				targetToDestroyView.GameObject.SetActive(false);
				battlePlayerBase.BattleView.InPlayView.RemoveCardFromView(targetToDestroyView);
			}));

			RegisterToMainVfx(WaitVfx.Create(0.1f));

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				// 親が変わるタイミングで、一瞬canvasが変わる。青い枠がカメラ風に一瞬表示されるのを避けるためコルーチンで0.1秒待つ
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
			}));

			// Unloading is the last step, after the card has already left the field.
			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}

/*
 * Starts a card drag in one frame. It turns on the move effect and sets its visibility, plays the
 * drag sounds, updates hand playability, marks the card as moving and places the effect at the
 * card.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class StartCardMoveVfx : VfxBase
	{
		private readonly BattleCardBase _card;

		private readonly BattlePlayer _battlePlayer;

		private readonly bool _isEffectAndSoundOn;

		/// <summary>
		/// The effect sits this far in front of the card in z.
		/// </summary>
		public const float EFFECT_POS_Z = 0.025f;

		public StartCardMoveVfx (BattleCardBase targetCard, BattlePlayer battlePlayer, bool isEffectAndSoundOn)
		{
			this._card = targetCard;
			this._battlePlayer = battlePlayer;
			this._isEffectAndSoundOn = isEffectAndSoundOn;
		}

		public override void Play ()
		{
			this.StartMoveEffect ();
			this.ChangeMoveEffectVisibility ();
			// The pickup sound always plays; the looping slide sound only plays when
			// isEffectAndSoundOn is set.
			this.StartMoveSound ();
			this.SummonAttackEffectOff ();
			this._card.SetOnMove (true);
			GameObject cardMoveEffect = this._battlePlayer.PlayerBattleView.CardMoveEffect;
			if (null != cardMoveEffect) {
				Vector3 position = this._card.BattleCardView.GameObject.transform.position;
				position.z += 0.025f;
				cardMoveEffect.transform.position = position;
			}
			base.IsEnd = true;
		}

		/// <summary>
		/// Passes true to UpdateHandCardsPlayability on the player.
		/// </summary>
		private void SummonAttackEffectOff ()
		{
			this._battlePlayer.UpdateHandCardsPlayability (true);
		}

		private void StartMoveEffect ()
		{
			this._battlePlayer.PlayerBattleView.CardMoveEffectSwitch (true);
		}

		private void ChangeMoveEffectVisibility ()
		{
			this._battlePlayer.PlayerBattleView.HideModeEffect (this._isEffectAndSoundOn);
		}

		private void StartMoveSound ()
		{
			SoundMgr soundMgr = GameMgr.GetIns ().GetSoundMgr ();
			soundMgr.PlaySe (Se.TYPE.SYS_DRAG_CARD, false);
			if (this._isEffectAndSoundOn) {
				soundMgr.PlayLoopSe (Se.TYPE.SYS_DRAG_SLIDE);
			}
		}
	}
}

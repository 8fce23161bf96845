/*
 * Moves a dragged card halfway toward the pointer and tilts it by the offset. It follows the card
 * with the move effect and sets the drag sound's speed parameter from the distance moved.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class CardMoveVfx : VfxBase
	{
		private const float CARD_ROT_X_COEFFICIENT = 100f;

		private const float CARD_ROT_Y_COEFFICIENT = -100f;

		private const float CARD_ROT_X_MIN = -15f;

		private const float CARD_ROT_X_MAX = 15f;

		private const float CARD_ROT_Y_MIN = -15f;

		private const float CARD_ROT_Y_MAX = 15f;

		private readonly IBattleCardView _cardView;

		private Vector3 _pos;

		/// <summary>
		/// Holds the effect's previous local position; it stays at its last value, starting from
		/// zero, when there is no move effect.
		/// </summary>
		private Vector3 oldPoint = Vector3.zero;

		public CardMoveVfx (IBattleCardView targetCardView, Vector3 pos)
		{
			this._cardView = targetCardView;
			this._pos = pos;
		}

		public override void Play ()
		{
			Transform transform = this._cardView.GameObject.transform;
			Vector3 offset = this._pos - transform.position;
			// The tilt is clamped to ±15 degrees. A y offset of 0.3 would give 30, which is cut to
			// 15.
			float tiltX = Mathf.Clamp (offset.y * 100f, -15f, 15f);
			float tiltY = Mathf.Clamp (offset.x * -100f, -15f, 15f);
			transform.rotation = Quaternion.Euler (tiltX, tiltY, 0f);
			transform.position += offset * 0.5f;
			GameObject cardMoveEffect = ((BattlePlayer)((BattleCardBase)this._cardView.CardInfo).SelfBattlePlayer).PlayerBattleView.CardMoveEffect;
			if (null != cardMoveEffect) {
				this.oldPoint = cardMoveEffect.transform.localPosition;
				// The effect is placed 0.025 in front of the card in z.
				cardMoveEffect.transform.localPosition = new Vector3 (this._pos.x, this._pos.y, this._cardView.GameObject.transform.position.z + 0.025f);
			}
			float moveDistance = Vector2.Distance (this.oldPoint, this._pos);
			// Scales distance by 10 and caps it at 1, so a move of 0.05 gives 0.5 and any move of
			// 0.1 or more gives 1.
			float p = Mathf.Min (1f, moveDistance * 10f);
			GameMgr.GetIns ().GetSoundMgr ().SetAisac (Se.TYPE.SYS_DRAG_SLIDE, "Speed", p);
			base.IsEnd = true;
		}
	}
}

/*
 * Computes the player fan layout for one card. Unfocus spreads cards around _handPos.x at
 * HIDE_POS_Y with the card's own rotation. Focus widens the spread by 4% per card, shifts it by
 * 130, lifts middle cards through t3 and tilts each card in Z by its rate. When focused, X
 * rotation is copied from the battle camera and Y rotation is fixed at ZOOM_ROT_Y.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの手札の位置計算クラス（扇状）
/// </summary>
public class HandTRSCalculatorPlayerFan : HandTRSCalculatorBasePlayer
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.04f; // focus時のX座標の係数
	private const float ZOOM_POS_X_ADD         = 130f;  // focus時のX座標への加算値

	private const float ZOOM_POS_Y_COEFFICIENT = 40f; // focus時のY座標の係数
	private const float ZOOM_POS_Y_ADD         = 40f; // focus時のY座標への加算値

	private const float ZOOM_ROT_Y = -5f; // focus時のカード全体の回転

	private readonly BattleCamera	_battleCamera;

	public HandTRSCalculatorPlayerFan(Vector3 handPos, BattleCamera battleCamera) : base(handPos)
	{
		_battleCamera = battleCamera;
	}

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate	= 0f;
		float t2	= 0f;
		float t3	= 0f;

		float allWidth 	= CalHandAllWidth(handMax);
		// Tilt span in degrees: 4 cards give 6, so the leftmost card (rate 0) tilts +3 and the
		// rightmost -3.
		float count		= handMax * 1.5f;

		switch (state)
		{
			case HandControl.HandState.Unfocus:
				CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
				retPos   = new Vector3(_handPos.x + (allWidth * HIDE_SCALE.x * rate) - (allWidth * HIDE_SCALE.x * 0.5f), HIDE_POS_Y, HIDE_POS_Z);
				retRot   = CARD_ROT;
				retScale = HIDE_SCALE;
				break;
			
			case HandControl.HandState.Focus:
				CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
				// Y is t3 * 40 + 40, so the middle card sits at 80 and the end cards at 40; x with
				// 5 cards is allWidth * 1.2 * (rate - 0.5) + 130.
				retPos   = new Vector3((allWidth * (1f + (handMax * ZOOM_POS_X_COEFFICIENT)) * rate) - (allWidth * (1f + (handMax * ZOOM_POS_X_COEFFICIENT)) * 0.5f) + ZOOM_POS_X_ADD, (t3 * ZOOM_POS_Y_COEFFICIENT) + ZOOM_POS_Y_ADD, ZOOM_POS_Z);
				retRot   = new Vector3(_battleCamera.BattleCameraRot.x, ZOOM_ROT_Y, (rate * -count) + (count * 0.5f));
				retScale = ZOOM_SCALE;
				break;
		}
	}
}

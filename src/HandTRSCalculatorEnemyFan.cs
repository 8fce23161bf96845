/*
 * Computes the enemy fan layout for one card. Unfocus spreads cards over the hand width scaled by
 * HIDE_SCALE.x, centred on _handPos.x, at a fixed Y and without tilt. Focus spreads them over the
 * full width centred on x 0, takes Y from t3 and tilts each card in Z by its rate. Admin watch
 * moves Y and sets a fixed Y rotation.
 */
using UnityEngine;

/// <summary>
/// 敵の手札の位置計算クラス（扇状）
/// </summary>
public class HandTRSCalculatorEnemyFan : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.04f; // focus時のX座標の係数
	private const float ZOOM_POS_X_ADD         = 130f;  // focus時のX座標への加算値

	private const float ZOOM_POS_Y_COEFFICIENT = 40f;  // focus時のY座標の係数
	private const float ZOOM_POS_Y_ADD         = -20f; // focus時のY座標への加算値

	private const float ZOOM_POS_Z   = -35f; // focus時のZ座標

	public HandTRSCalculatorEnemyFan(Vector3 handPos) : base(handPos) {}

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate	= 0f;
		float t2	= 0f;
		float t3	= 0f;

		float allWidth 	= CalHandAllWidth(handMax);
		// count is the total Z tilt span in degrees: 4 cards give 6, so the card at rate 1 tilts
		// +3 and the one at rate 0 tilts -3.
		float count		= handMax * 1.5f;

		switch (state)
		{
			case HandControl.HandState.Unfocus:
				CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
				// Equivalent to _handPos.x + allWidth * 0.7 * (rate - 0.5); with allWidth 100 and
				// rate 1 the card sits 35 right of _handPos.x.
				retPos		= new Vector3(_handPos.x + (allWidth * HIDE_SCALE.x * rate) - (allWidth * HIDE_SCALE.x * 0.5f), HIDE_POS_Y, HIDE_POS_Z);
				retRot		= CARD_ROT;
				retScale		= HIDE_SCALE;

			        if (IsOpenCard())
				{
					retPos.y = OPEN_NORMAL_POS_Y;
					retRot.y = OPEN_ROT_Y;
				}
				break;

			case HandControl.HandState.Focus:
				CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
				// Y is t3 * 40 - 20, so cards at the ends sit at 20 and a card at the middle at
				// -20.
				retPos	= new Vector3((allWidth * rate) - (allWidth * 0.5f), (t3 * ZOOM_POS_Y_COEFFICIENT) + ZOOM_POS_Y_ADD, ZOOM_POS_Z);
				retRot	= new Vector3(CARD_ROT.x, CARD_ROT.y, -((rate * -count) + (count * 0.5f)));
				retScale	= ZOOM_SCALE;

				if (IsOpenCard())
				{
					retPos.y += OPEN_ZOOM_POS_OFFSET_Y;
					retRot.y = OPEN_ROT_Y;
				}
				break;
		}
	}
}

/*
 * Computes the enemy flat layout for one card. Unfocus matches the fan case. Focus widens the row
 * by 5% per card, shifts it by ZOOM_POS_X_ADD and keeps every card at a fixed Y, Z and rotation.
 * Admin watch changes Y only when unfocused, and changes only the Y rotation when focused.
 */
using UnityEngine;

/// <summary>
/// 敵用の手札の位置計算クラス
/// </summary>
public class HandTRSCalculatorEnemyFlat : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f; // focus時のX座標の係数
	private const float ZOOM_POS_X_ADD         = -80f; // focus時のX座標への加算値

	private const float ZOOM_POS_Y             = -130f; // focus時のY座標の値
	private const float ZOOM_POS_Z             = -35f; // focus時のZ座標

	public HandTRSCalculatorEnemyFlat(Vector3 handPos) : base(handPos) {}

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate	= 0f;
		float width = CalHandAllWidth(handMax);
		
		switch (state)
		{
			case HandControl.HandState.Unfocus:
				rate	= CalcHandIndexRate(handMax, handIndex);
				retPos	= new Vector3(_handPos.x + (width * HIDE_SCALE.x * rate) - (width * HIDE_SCALE.x * 0.5f), HIDE_POS_Y, HIDE_POS_Z);
				retRot	= CARD_ROT;
				retScale	= HIDE_SCALE;
		        
				if (IsOpenCard())
				{
					retPos.y = OPEN_NORMAL_POS_Y;
					retRot.y = OPEN_ROT_Y;
				}
				break;

			case HandControl.HandState.Focus:
				rate	= CalcHandIndexRate(handMax, handIndex);
				// Example: 5 cards give a width factor of 1.25, so x = width * 1.25 * (rate - 0.5)
				// - 80; with width 100 and rate 1 that is 62.5 - 80 = -17.5.
				retPos	= new Vector3((width * (1f + (handMax * ZOOM_POS_X_COEFFICIENT)) * rate) - (width * (1f + (handMax * ZOOM_POS_X_COEFFICIENT)) * 0.5f) + ZOOM_POS_X_ADD, ZOOM_POS_Y, ZOOM_POS_Z);
				retRot	= CARD_ROT;
				retScale	= ZOOM_SCALE;
				
				if (IsOpenCard())
				{
					// カードの上記をやめて固定に
					retRot.y = OPEN_ROT_Y;
				}
				break;
		}
	}
}
